/*
 * Creates the objects of the two scenes in code, sets their inspector fields and listeners, and
 * loads them through Unity's SceneManager. Load fixes the culture, builds the prefabs, installs
 * Build as the host's scene builder, resets the host, loads the scene and steps one frame. Build
 * clears the list of root objects and the current UI root, then fills both for the menu or for
 * space. Find searches those roots depth first, and Screen and Commands read Canvas. The menu is
 * buttons bound to Menu methods plus hidden panels; space holds the player ship, managers, a HUD
 * and a convoy spawner.
 */
using System.Collections.Generic;
using System.Globalization;
using StellarRaider.AI.Spawner;
using StellarRaider.AI.SteeringSystem;
using StellarRaider.Dialogue;
using StellarRaider.Management;
using StellarRaider.Player;
using StellarRaider.ScriptableObjects;
using StellarRaider.Ships;
using StellarRaider.Ships.Stats;
using StellarRaider.UI;
using StellarRaider.Weapons;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static StellarRaider.Example.Parts;

namespace StellarRaider.Example
{
    /// <summary>
    /// Builds the scenes "MainMenu" and "SpaceEnvironment" as the editor would have stored them, and
    /// starts the game on them.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Each command and each scene load advances time by this step; at 0.02 s, fifty steps make
        /// one second.
        /// </summary>
        public const float FrameStep = 0.02f;

        /// <summary>The current scene's UI root ("Canvas" in the menu, "HUD" in space): what the screen shows.</summary>
        public static GameObject Canvas { get; private set; }

        /// <summary>
        /// The top-level objects created by the current scene's builder, in creation order. Find
        /// searches them in that order, and Build clears them.
        /// </summary>
        private static readonly List<GameObject> roots = new List<GameObject>();

        public static void Start()
        {
            Load("MainMenu");
        }

        public static void Load(string scene)
        {
            // Both the current and the default thread culture are set to invariant, so numbers
            // parse and print with a dot under any system locale.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            // The prefabs must exist before the load, because BuildSpace loads them through
            // Resources.
            Prefabs.Build();
            // The builder is installed before the reset and the load, so the load has a function
            // to build the named scene with.
            Host.SceneBuilder = Build;
            Host.Reset();
            SceneManager.LoadScene(scene);
            // Steps one frame after loading, the same as each command does before it prints.
            Host.Step(FrameStep);
        }

        /// <summary>The first object of the current scene with that name (inactive ones too), searched depth first.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in roots)
            {
                // A destroyed root compares equal to null in Unity and is skipped.
                var found = root != null ? Find(root.transform, name) : null;
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject Find(Transform t, string name)
        {
            // A node is checked before its children, so a parent with the name wins over a child
            // with the same name, and repeated names return the first found depth first.
            if (t.name == name) return t.gameObject;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Find(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }

        private static void Build(string scene)
        {
            // Clearing both first means an unknown scene name leaves no roots and no UI root, so
            // Find returns null and Screen prints no UI lines.
            roots.Clear();
            Canvas = null;
            if (scene == "MainMenu") BuildMainMenu();
            else if (scene == "SpaceEnvironment") BuildSpace();
            else Debug.LogError($"No scene named {scene}");
        }

        /// <summary>
        /// Creates a parentless object and records it as a root. Objects made with Obj alone are
        /// reachable by Find only through a recorded ancestor.
        /// </summary>
        private static GameObject Root(string name)
        {
            var go = Obj(name);
            roots.Add(go);
            return go;
        }

        private static void BuildMainMenu()
        {
            var musicObject = Root("Music");
            // The menu music plays from Start and stops when its object is destroyed.
            var music = Emitter(musicObject, "event:/Music/Menu", true);

            Canvas = Root("Canvas");
            Text(Canvas, "Title", "Main menu");
            // Each button calls a method of this Menu through a persistent listener. A button's
            // name is the word a click command uses, as in "click LoadGame".
            var menu = Add<Menu>(Obj("Menu", Canvas), "backgroundMusic", music);
            Button(menu.gameObject, "LoadGame", "Play", menu.LoadGame);
            Button(menu.gameObject, "ShowHighScrores", "High scores", menu.ShowHighScrores);
            Button(menu.gameObject, "ShowCredits", "Credits", menu.ShowCredits);
            Button(menu.gameObject, "ShowSettings", "Settings", menu.ShowSettings);
            Button(menu.gameObject, "QuitGame", "Quit", menu.QuitGame);

            // The panels are created inactive under the Canvas, not under the menu object, and are
            // assigned to the Menu's panel fields at the end.
            var settings = Panel(menu, "Settings", "Settings");
            Text(settings, "Controls", "IncreaseThrottle, DecreaseThrottle, Roll, Pitch, Yaw, Boost, PrimaryFire, " +
                "SelectInfront, SelectNextWave, Comms_HailLeave, Comms_Demand_All, Comms_Demand_OneThird, Start, Select");
            var highScores = Panel(menu, "HighScores", "High scores");
            Add<HighScoresUI>(highScores, "maxScores", 5, "scoresText", Text(highScores, "Scores"));
            var credits = Panel(menu, "Credits", "Credits");
            Text(credits, "CreditsText", "Rob the convoys, outrun their escorts.");

            Host.Set(menu, "SettingsPanel", settings);
            Host.Set(menu, "HighScoresPanel", highScores);
            Host.Set(menu, "CreditsPanel", credits);
        }

        /// <summary>A hidden menu panel with its title and its "close" button.</summary>
        private static GameObject Panel(Menu menu, string name, string title)
        {
            var panel = Obj(name, Canvas, active: false);
            var popup = Add<Popup>(panel, "menu", menu);
            Text(panel, name + "Title", title);
            Button(panel, "close", "Close", popup.Close);
            return panel;
        }

        private static void BuildSpace()
        {
            var game = Root("GameManager").AddComponent<GameManager>();
            Root("SteeringBehaviourManager").AddComponent<SteeringBehaviourManager>();
            var dialogue = Root("DialogueManager").AddComponent<DialogueManager>();
            var musicObject = Root("MusicController");
            // The space music emitter plays from Start and is handed to the MusicController.
            Add<MusicController>(musicObject, "music", Emitter(musicObject, "event:/Music/Space", true));

            // The player's ship, facing +z at the origin.
            var ship = Root("PlayerShip");
            Add<BaseStat>(ship, "characterClass", ShipClass.Player, "startingLevel", 1);
            ship.AddComponent<Experiance>();
            // Team 0 is the same team as the cargo ships; fighters are team 1.
            var player = Add<PlayerShip>(ship, "shipName", "Player", "team", 0);
            var health = ship.AddComponent<ShipHealth>();
            ship.AddComponent<Repair>();
            var cargo = ship.AddComponent<CargoInventory>();
            var scanner = Add<ScannerSelection>(ship, "selectedTargetColor", Color.yellow);
            var modifier = Host.Nested(typeof(StatModifiers), "Modifier");
            // A single modifier adds 1 to the repair rate stat. Its element type is nested in
            // StatModifiers and is reached by name through Host.Nested and Host.Make.
            Add<StatModifiers>(ship, "modifiers", new[] { Host.Make(modifier, "stat", Stats.RepairRate, "additive", 1f) });
            ship.AddComponent<SphereCollider>().radius = 8f;
            // The player's lasers sit 6 m apart and 4 m forward, with twice the fighter's damage
            // (10 against 5) and a third of its delay (0.5 against 1.5).
            var left = Laser(ship, "LaserLeft", new Vector3(-3f, 0f, 4f), 10f, 0.5f);
            var right = Laser(ship, "LaserRight", new Vector3(3f, 0f, 4f), 10f, 0.5f);
            var weapons = Add<PlayerShipWeaponController>(ship, "primaryWeaponMode", WeaponMode.RoundRobin,
                "primaryWeapons", new WeaponBase[] { left, right });
            var engine = Obj("Engine", ship, new Vector3(0f, 0f, -6f));
            var engineSound = Add<EngineSoundMixer>(engine, "emmitter", Emitter(engine, "event:/Ship/Engine", false));
            // When the ship dies, OnDeath calls StopEngine through a persistent listener; Event
            // creates the event first if the field is null.
            UnityEventTools.AddPersistentListener(Event(health, "OnDeath"), engineSound.StopEngine);
            var exhaust = Obj("EngineSmoke", ship, new Vector3(0f, 0f, -7f));
            exhaust.AddComponent<ParticleSystem>();
            exhaust.AddComponent<ShipSmoke>();
            DamageFx(ship, (0.5f, Obj("Smoke", ship, active: false)), (0.25f, Obj("Fire", ship, active: false)));
            // The main camera is a child 2 m above the ship, so it moves with the ship and Screen
            // measures sightings from it. The tag is what Camera.main looks for.
            var camera = Obj("Main Camera", ship, new Vector3(0f, 2f, 0f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            var controller = Root("PlayerController").AddComponent<PlayerController>();
            Canvas = Root("HUD");
            var crossHair = Obj("Crosshair", Canvas).AddComponent<Image>();
            // -1 sets every bit, so the crosshair's hit test includes all layers.
            LayerMask everything = -1;
            Host.Set(controller, "playerShip", player);
            Host.Set(controller, "playerShipWeaponController", weapons);
            Host.Set(controller, "scanner", scanner);
            Host.Set(controller, "crossHair", crossHair);
            Host.Set(controller, "crossHairColorEmpty", Color.white);
            Host.Set(controller, "crossHairColorNeutral", Color.green);
            Host.Set(controller, "crossHairColorAggressive", Color.red);
            Host.Set(controller, "crossHairHitLayers", everything);

            // The HUD builder hands back the death screen and the subtitle holder, which the game
            // and dialogue managers need below.
            BuildHud(player, scanner, cargo, controller, left, right, out DeathUI death, out GameObject subtitle);

            Host.Set(game, "playerShip", player);
            Host.Set(game, "deathUI", death);
            // Dialogue, actor, name and cargo type assets come from Resources by path;
            // Prefabs/Fighter is the one registered by Prefabs.Build.
            Host.Set(dialogue, "DialogueAsset", Resources.Load<DialogueAsset>("Dialogue/CaptainDialogue"));
            Host.Set(dialogue, "PlayerDialogueAsset", Resources.Load<PlayerDialogueAsset>("Dialogue/PlayerDialogue"));
            Host.Set(dialogue, "playerActor", Resources.Load<Actor>("Actors/Player"));
            Host.Set(dialogue, "subTitleHolder", subtitle);
            Host.Set(dialogue, "subTitleLine", subtitle.GetComponentInChildren<TMP_Text>(true));
            Host.Set(dialogue, "watchdogTimeout", 4f); // no voice files ship, so every line lasts this long

            // Up to three convoys, 100-900 m from the start (hail range 1000 m), staying 3-5 minutes.
            var fighter = Host.Nested(typeof(SpawnManager), "FighterShipTypeWeightings");
            var cargoType = Host.Nested(typeof(SpawnManager), "CargoShipTypeWeightings");
            // With a spawn offset of 200 m forward and a random radius of 300-700 m, the nearest
            // spawn is 300-200=100 m away and the farthest is 200+700=900 m. Waves last 180-300 s
            // and start 10-20 s apart. The two cargo types are weighted equally; a freighter
            // brings at most 3 escorts and a hauler at most 4.
            Add<SpawnManager>(Root("SpawnManager"), "maxWaves", 3,
                "minWaveLength", 180f, "maxWaveLength", 300f, "minSpawnDelay", 10f, "maxSpawnDelay", 20f,
                "spawnPointOffset", new Vector3(0f, 0f, 200f), "minRandomRadious", 300f, "maxRandomRadious", 700f,
                "fighterPrefabs", new[] { Host.Make(fighter, "fighterPrefab", Resources.Load<GameObject>("Prefabs/Fighter"), "weighting", 1f) },
                "fighterNames", Resources.Load<RandomStrings>("Names/FighterNames"),
                "warshipNames", Resources.Load<RandomStrings>("Names/WarshipNames"),
                "spawnableCargoShipTypes", new[]
                {
                    Host.Make(cargoType, "type", Resources.Load<CargoShipType>("CargoShipTypes/Freighter"), "weighting", 1f, "maxFighterEscortCount", 3),
                    Host.Make(cargoType, "type", Resources.Load<CargoShipType>("CargoShipTypes/Hauler"), "weighting", 1f, "maxFighterEscortCount", 4),
                });
        }

        /// <summary>
        /// The HUD pieces are created under Canvas in this order, which is also the order Screen
        /// prints them in.
        /// </summary>
        private static void BuildHud(PlayerShip player, ScannerSelection scanner, CargoInventory cargo, PlayerController controller,
            WeaponBase left, WeaponBase right, out DeathUI deathUI, out GameObject subtitle)
        {
            var health = Obj("Health", Canvas);
            Add<PlayerHealthUI>(health, "healthSlider", Bar(health, "HealthBar"), "healthDisplay", Text(health, "HealthText"));

            var engines = Obj("Engines", Canvas);
            Add<PlayerEnginesUI>(engines, "fwdThrottle", Bar(engines, "ThrottleForward"), "revThrottle", Bar(engines, "ThrottleReverse"),
                "fwdSpeed", Bar(engines, "SpeedForward"), "revSpeed", Bar(engines, "SpeedReverse"), "speedText", Text(engines, "Speed"));
            var boost = Obj("Boost", Canvas);
            Add<PlayerBoostUI>(boost, "boost", Bar(boost, "BoostBar"));

            var splashObject = Obj("LevelUpSplash", Canvas);
            // The splash starts at alpha 0, so Screen skips its texts until the alpha rises above
            // zero. Its fader times are 0.5 s up, 2 s dwell and 0.5 s down.
            splashObject.AddComponent<CanvasGroup>().alpha = 0f;
            var splashFader = Add<CanvasFader>(splashObject, "FadeUpTime", 0.5f, "DwellTime", 2f, "FadeDownTime", 0.5f);
            Text(splashObject, "LevelUpTitle", "Level up!");
            var splash = Add<LevelUpSplash>(splashObject, "levelUpSplash", splashFader, "levelUpSplashText", Text(splashObject, "LevelUpLevel"));
            var experience = Obj("Experience", Canvas);
            Add<PlayerExperienceUI>(experience, "experienceSlider", Bar(experience, "XPBar"),
                "experienceText", Text(experience, "XPText"), "levelUpSplash", splash);

            var weapons = Obj("Weapons", Canvas);
            var details = Host.Nested(typeof(PlayerWeaponsUI), "WeaponDetails");
            Add<PlayerWeaponsUI>(weapons, "weapons", new[]
            {
                Host.Make(details, "weapon", left, "slider", Bar(weapons, "LaserLeftReady")),
                Host.Make(details, "weapon", right, "slider", Bar(weapons, "LaserRightReady")),
            });

            var scannerObject = Obj("Scanner", Canvas);
            var targetName = Text(scannerObject, "TargetName");
            // The detail panel starts inactive. The target's cargo display gets no inventory,
            // unlike the player's own display built below.
            var panel = Obj("TargetDetails", scannerObject, active: false);
            Add<ScannerUI>(scannerObject, "scannerSelection", scanner, "playerShip", player, "nameField", targetName, "detailPanel", panel,
                "speedField", Text(panel, "TargetSpeed"), "distanceField", Text(panel, "TargetDistance"),
                "jumpTimerField", Text(panel, "TargetJumpTimer"), "healthSlider", Bar(panel, "TargetHealth"),
                "cargoUI", CargoDisplay(panel, "TargetCargo", null));
            CargoDisplay(Canvas, "PlayerCargo", cargo);

            var hailing = Obj("Hailing", Canvas);
            // All hail prompts start inactive. HailingUI gets the objects to enable while a hail
            // is possible or underway, and an empty list to disable.
            Add<HailingUI>(hailing, "playerController", controller,
                "enabledWhilstCanHail", new[] { Text(hailing, "HailPrompt", "Press Comms_HailLeave to hail", false).gameObject },
                "enabledWhilstHailing", new[]
                {
                    Text(hailing, "DemandAll", "Press Comms_Demand_All to demand all the cargo", false).gameObject,
                    Text(hailing, "DemandOneThird", "Press Comms_Demand_OneThird to demand a third of the cargo", false).gameObject,
                    Text(hailing, "LeaveHail", "Press Comms_HailLeave to leave", false).gameObject,
                },
                "disabledWhilstHailing", new GameObject[0]);

            // The subtitle holder starts inactive, so its line is later found with
            // GetComponentInChildren(true), which includes inactive children.
            subtitle = Obj("Subtitle", Canvas, active: false);
            Text(subtitle, "SubtitleLine");

            var death = Obj("DeathScreen", Canvas);
            // Alpha 0 keeps the death texts off the printed screen. With interactable and
            // blocksRaycasts both off, Commands refuses "click LoadMainMenu" until the group
            // changes.
            var group = death.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
            deathUI = Add<DeathUI>(death, "filter", Add<CanvasFader>(death, "FadeUpTime", 2f));
            Text(death, "DeathText", "Your ship was destroyed");
            Text(death, "DeathHint", "Press Select to return to the main menu");
            var menu = death.AddComponent<Menu>();
            Button(death, "LoadMainMenu", "Main menu", menu.LoadMainMenu);
        }

        /// <summary>
        /// The fields alternate name and value, as Add expects: the inventory first, then one text
        /// per cargo kind, named from the display name plus the kind, such as PlayerCargoWater.
        /// </summary>
        private static CargoUI CargoDisplay(GameObject parent, string name, CargoInventory inventory)
        {
            var display = Obj(name, parent);
            var fields = new List<object> { "inventory", inventory };
            foreach (var kind in new[] { "Water", "Food", "Medicine", "Technology", "Weapons", "Credits" })
            {
                fields.Add(kind);
                fields.Add(Text(display, name + kind));
            }
            return Add<CargoUI>(display, fields.ToArray());
        }
    }
}
