/*
 * Runs the game's scenes end to end as xUnit facts. Each test starts with its own Play.Scene call,
 * some passing a seed as the second argument. Input goes to Play.Do as text commands, and the
 * screen text it returns is read back. Private helpers pull single values out of that text and
 * turn actions into press-and-release pairs. They also reach into the scene for the player's ship,
 * the spawned waves and their cargo ships, so a test can move ships or deal damage directly.
 * Assertions read the HUD, Play.Log, FMOD emitter parameters, PlayerPrefs and component state, so
 * the expected strings depend on the scenes' tuned numbers and seeds.
 */
using System.Linq;
using FMODUnity;
using StellarRaider.AI;
using StellarRaider.AI.Spawner;
using StellarRaider.Collectables;
using StellarRaider.Dialogue;
using StellarRaider.Example;
using StellarRaider.Management;
using StellarRaider.Player;
using StellarRaider.Ships;
using StellarRaider.Ships.AI;
using StellarRaider.UI;
using StellarRaider.Weapons;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    /// <summary>
    /// One test for each thing the game offers, played through the example's scenes as a player
    /// would: actions pressed, buttons clicked, time waited, and the screen read back.
    /// </summary>
    public class GameplayTests
    {
        // ---- what the player sees and does ----

        /// <summary>The value shown on the screen for that HUD element, or null when it isn't shown.</summary>
        private static string Show(string screen, string name) =>
            screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);

        /// <summary>Presses and releases each action in turn.</summary>
        private static string Press(params string[] actions) =>
            Play.Do(actions.SelectMany(a => new[] { a + " 1", a + " 0" }).ToArray());

        /// <summary>
        /// This is looked up again on each use, so after a scene load it gives the new scene's ship
        /// rather than one kept from before.
        /// </summary>
        private static PlayerShip Player => GameManager.GetPlayerShip();
        /// <summary>
        /// The index follows the SpawnManager's wave order, and the tests use 0 to 2, the three
        /// waves the convoy test counts after loading.
        /// </summary>
        private static Wave Wave(int i) => Object.FindObjectOfType<SpawnManager>().GetWave(i);
        private static AICargoShip Cargo(int i) => Wave(i).GetComponentInChildren<AICargoShip>();

        /// <summary>Puts the player's ship that far behind a ship, nose on it (a short flight skipped).</summary>
        private static string Behind(Component ship, float distance)
        {
            // For a ship at the origin facing +z and a distance of 150, the player is put at (0,
            // 0, -150), and LookAt then turns its nose onto the ship with world up.
            Player.transform.position = ship.transform.position - ship.transform.forward * distance;
            Player.transform.LookAt(ship.transform.position);
            // The short wait runs a frame, so the screen returned already shows the crosshair,
            // target and distance for the new pose.
            return Play.Do("wait 0.02");
        }

        /// <summary>Long waits at a coarser frame step, as on a slow machine.</summary>
        private static string FastForward(float seconds)
        {
            // Frames of 0.2 s mean a 200 s wait takes 1000 frames.
            Host.Run(seconds, 0.2f);
            // As in Behind, a short wait afterwards returns a fresh screen.
            return Play.Do("wait 0.02");
        }

        /// <summary>
        /// This is the colour of the first UI Image under the ship, named by Screen.ColourName; the
        /// scanner test expects yellow for the selected ship and white otherwise.
        /// </summary>
        private static string Indicator(Ship ship) => Screen.ColourName(ship.GetComponentInChildren<UnityEngine.UI.Image>().color);

        private static float Parameter(string emitterObject, string parameter)
        {
            // The value is read from the emitter's event instance, so it is whatever the game last
            // set, for example Throttle 0.5 at half throttle.
            Scenes.Find(emitterObject).GetComponent<StudioEventEmitter>().EventInstance.getParameterByName(parameter, out float value);
            return value;
        }

        [Fact]
        public void MainMenuStartsTheGameShowsOnePanelAtATimeListsHighScoresAndQuits()
        {
            Play.Scene("MainMenu");
            // With Settings open, the later ShowCredits and LoadGame clicks are expected to do
            // nothing: the scene stays MainMenu and only the controls panel shows.
            var s = Play.Do("click ShowSettings", "click ShowCredits", "click LoadGame");
            Assert.StartsWith("== MainMenu", s);
            Assert.NotNull(Show(s, "Controls"));
            Assert.Null(Show(s, "CreditsText"));
            // Closing first lets ShowCredits open and removes the controls, so at most one panel
            // shows at a time.
            s = Play.Do("click close", "click ShowCredits");
            Assert.Null(Show(s, "Controls"));
            Assert.Equal("Rob the convoys, outrun their escorts.", Show(s, "CreditsText"));

            // LoadGame switches scenes; the kill and the player's death below end a game that has
            // a score to store.
            s = Play.Do("click close", "click LoadGame");
            Assert.StartsWith("== SpaceEnvironment", s);
            Cargo(0).Health.TakeDamage(1000f, Player);        // a kill: 60 points
            Player.Health.TakeDamage(1000f, Cargo(1));
            // Select on the death screen goes back to the menu.
            s = Press("Select");
            Assert.StartsWith("== MainMenu", s);
            s = Play.Do("click ShowHighScrores");
            // The stored score shows as 1, a tab, then 60.
            Assert.Equal("1\t60", Show(s, "Scores"));

            Play.Do("click QuitGame");
            Assert.False(Host.QuitRequested);                 // a panel is open
            Play.Do("click close", "click QuitGame");
            // Once no panel is open, QuitGame sets Host.QuitRequested.
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void FlightThrottleTurnsAndBoostShowOnTheHudInTheEngineSoundAndSmoke()
        {
            Play.Scene("SpaceEnvironment");
            // Holding IncreaseThrottle for 0.98 s is expected to give a throttle of 0.50, and the
            // 3 s wait lets the speed settle at 25 m/s, half the 50 m/s full throttle gives before
            // the level test's 1.1 bonus.
            var s = Play.Do("IncreaseThrottle 1", "wait 0.98", "IncreaseThrottle 0", "wait 3");
            Assert.Equal("0.50", Show(s, "ThrottleForward"));
            Assert.Equal("25 m/s", Show(s, "Speed"));
            Assert.Equal(0.5f, Parameter("Engine", "Throttle"), 2);
            // At this 0.50 throttle the engine smoke is expected to emit 75 particles per second.
            Assert.Equal(75f, Scenes.Find("EngineSmoke").GetComponent<ParticleSystem>().emission.rateOverTime.constant, 0);

            // Half a second of Boost sets the engine's Booster parameter to 1 and drains the bar
            // to between 0.6 and 0.75.
            s = Play.Do("Boost 1", "wait 0.5");
            Assert.Equal(1f, Parameter("Engine", "Booster"));
            Assert.InRange(float.Parse(Show(s, "BoostBar")), 0.6f, 0.75f);
            s = Play.Do("wait 1.5");                          // empty: boost cancels while held
            Assert.Equal(0f, Parameter("Engine", "Booster"));
            Assert.Equal("50 m/s", Show(s, "Speed"));
            // After release, the bar is full again within a second.
            s = Play.Do("Boost 0", "wait 1");
            Assert.Equal("1.00", Show(s, "BoostBar"));

            // Only the second DecreaseThrottle press, held 0.98 s like the forward one, is
            // expected to show as 0.50 reverse; the longer 2.5 s press and release come first, and
            // the 12 s wait lets the speed settle at -15 m/s.
            s = Play.Do("DecreaseThrottle 1", "wait 2.5", "DecreaseThrottle 0", "DecreaseThrottle 1", "wait 0.98", "DecreaseThrottle 0", "wait 12");
            Assert.Equal("0.50", Show(s, "ThrottleReverse"));
            Assert.Equal("0.50", Show(s, "SpeedReverse"));
            Assert.Equal("-15 m/s", Show(s, "Speed"));
            // In reverse the engine's Throttle parameter still reads 0.5, not -0.5.
            Assert.Equal(0.5f, Parameter("Engine", "Throttle"), 2);

            var t = Player.transform;
            Vector3 forward = t.forward, up = t.up;
            // Each axis is held just long enough to turn 30 degrees, checked to the nearest
            // degree: yaw and roll take 0.48 s (about 62.5 degrees/s), and pitch takes 0.38 s
            // (about 79 degrees/s).
            Play.Do("Yaw 1", "wait 0.48", "Yaw 0");
            Assert.Equal(30f, Vector3.Angle(forward, t.forward), 0);
            Assert.Equal(0f, Vector3.Angle(up, t.up), 0);
            forward = t.forward;
            Play.Do("Roll 1", "wait 0.48", "Roll 0");
            Assert.Equal(0f, Vector3.Angle(forward, t.forward), 0);
            Assert.Equal(30f, Vector3.Angle(up, t.up), 0);
            up = t.up;
            // Pitch is measured against the forward vector saved after the yaw, since the roll
            // left it unchanged.
            Play.Do("Pitch 1", "wait 0.38", "Pitch 0");
            Assert.Equal(30f, Vector3.Angle(forward, t.forward), 0);
        }

        [Fact]
        public void WeaponsFireInTurnOrTogetherCoolDownAimAtTheCrosshairAndDamageTheShipHit()
        {
            Play.Scene("SpaceEnvironment");
            var cargo = Cargo(0);
            // The player is put 150 m behind the first cargo ship with its nose on it, so
            // SelectInfront finds that ship under the crosshair.
            Behind(cargo, 150f);
            var s = Press("SelectInfront");
            Assert.Equal("green", Show(s, "Crosshair"));     // a neutral ship
            Assert.Equal("1.00", Show(s, "TargetHealth"));

            // On the first frame of holding fire only the left gun has fired: its ready bar is
            // 0.00 and the right one is not.
            s = Play.Do("PrimaryFire 1");                      // round robin: the left gun first
            Assert.Equal("0.00", Show(s, "LaserLeftReady"));
            Assert.NotEqual("0.00", Show(s, "LaserRightReady"));
            var beam = Scenes.Find("LaserLeft").transform;
            // The fired beam points within 2 degrees of the line to the cargo ship.
            Assert.InRange(Vector3.Angle(beam.forward, cargo.transform.position - beam.position), 0f, 2f);
            s = Play.Do("wait 0.3");                           // both fired once, then cool down
            // Each round from both guns takes about 0.13 to 0.14 of the health: 1.00, then 0.87,
            // then 0.73, and 0.60 after the single All volley below.
            Assert.Equal("0.87", Show(s, "TargetHealth"));
            s = Play.Do("wait 0.5", "PrimaryFire 0");
            Assert.Equal("0.73", Show(s, "TargetHealth"));

            // Through Host.Set, the controller's primaryWeaponMode becomes WeaponMode.All, and the
            // 0.6 s wait lets both ready bars refill before the next press.
            Host.Set(Player.GetComponent<PlayerShipWeaponController>(), "primaryWeaponMode", WeaponMode.All);
            s = Play.Do("wait 0.6", "PrimaryFire 1");
            Assert.Equal("0.00", Show(s, "LaserLeftReady"));
            Assert.Equal("0.00", Show(s, "LaserRightReady"));
            Assert.Equal("0.60", Show(Play.Do("PrimaryFire 0"), "TargetHealth"));
            // The right gun is fully ready again 0.6 s after the volley.
            Assert.Equal("1.00", Show(Play.Do("wait 0.6"), "LaserRightReady"));

            var fighter = Object.FindObjectOfType<AIFighterShip>();
            // The crosshair is red over an escort fighter, where it was green over the cargo ship.
            Assert.Equal("red", Show(Behind(fighter, 60f), "Crosshair"));
            // Turning 90 degrees off the fighter leaves nothing under the crosshair, which goes
            // white after one frame.
            Player.transform.Rotate(0f, 90f, 0f);
            Assert.Equal("white", Show(Play.Do("wait 0.02"), "Crosshair"));
        }

        [Fact]
        public void ScannerSelectsByCrosshairOrWaveShowsTheTargetAndLetsGoOfLostShips()
        {
            Play.Scene("SpaceEnvironment");
            var first = Cargo(0);
            // With nothing selected, SelectNextWave picks the first wave's cargo ship.
            var s = Press("SelectNextWave");
            Assert.Equal(first.ShipName, Show(s, "TargetName"));
            Assert.Matches(@"^Speed: \d+ m/s$", Show(s, "TargetSpeed"));
            // The distance is the straight-line gap rounded to whole metres, so a gap of 1234.6 m
            // shows as "Distance: 1235 m".
            Assert.Equal($"Distance: {Vector3.Distance(first.transform.position, Player.transform.position):0} m", Show(s, "TargetDistance"));
            // At the start the jump timer reads mm:ss between 02:00 and 04:59.
            Assert.Matches(@"^0[2-4]:\d\d$", Show(s, "TargetJumpTimer"));
            Assert.Equal("1.00", Show(s, "TargetHealth"));
            Assert.Equal($"Credits: \t {first.GetComponent<CargoInventory>().credits}", Show(s, "TargetCargoCredits"));
            // The indicator turns yellow on selection and goes back to white once another wave is
            // selected.
            Assert.Equal("yellow", Indicator(first));

            // Two more presses step on to the third wave, index 2.
            s = Press("SelectNextWave", "SelectNextWave");
            Assert.Equal(Cargo(2).ShipName, Show(s, "TargetName"));
            Assert.Equal("white", Indicator(first));
            Assert.Equal("yellow", Indicator(Cargo(2)));
            s = Press("SelectNextWave");                      // past the last wave
            Assert.Equal("Scanning ...", Show(s, "TargetName"));
            Assert.Null(Show(s, "TargetHealth"));

            // Selecting by crosshair works outside wave order, here picking the second wave's
            // cargo ship.
            Behind(Cargo(1), 150f);
            s = Press("SelectInfront");
            Assert.Equal(Cargo(1).ShipName, Show(s, "TargetName"));
            Cargo(1).Health.TakeDamage(1000f, Player);         // dies
            // One frame after its death, the target is let go.
            Assert.Equal("Scanning ...", Show(Play.Do("wait 0.02"), "TargetName"));

            Press("SelectNextWave");
            first.GetComponentInParent<AICargoController>().JumpAway();   // can't be selected any more
            Assert.Equal("Scanning ...", Show(Play.Do("wait 0.1"), "TargetName"));
        }

        [Fact]
        public void HailingGreetsThenASurrenderedDemandDropsCargoARefusalTurnsTheWaveAndLeavingCloses()
        {
            // Seed 9 makes the first wave's captain accept the demand and the second wave's
            // captain refuse it.
            Play.Scene("SpaceEnvironment", 9);
            var s = Press("SelectNextWave");
            // Before hailing, only the hail prompt is offered; the demand buttons appear once the
            // captain answers.
            Assert.NotNull(Show(s, "HailPrompt"));
            Assert.Null(Show(s, "DemandAll"));
            s = Press("Comms_HailLeave");
            var captain = Cargo(0).GetComponentInParent<AICargoController>();
            // The captain's greeting shows in the subtitle as "name: line".
            Assert.Equal($"{captain.CaptainName}: {captain.CaptainGreetingLine}", Show(s, "SubtitleLine"));
            Assert.Null(Show(s, "HailPrompt"));
            Assert.NotNull(Show(s, "DemandAll"));
            Assert.NotNull(Show(s, "DemandOneThird"));
            Assert.NotNull(Show(s, "LeaveHail"));

            s = Press("Comms_Demand_All");                    // seed 9: accepted
            Assert.Equal(WaveState.Surrendered, Wave(0).waveState);
            // The surrender leaves a score of 30 at level 1, and the target's credits read 0 now
            // that its cargo lies in pickups.
            Assert.Equal("Level: 1 Score: 30", Show(s, "XPText"));
            Assert.NotEmpty(Object.FindObjectsOfType<CargoPickup>());
            Assert.Equal("Credits: \t 0", Show(s, "TargetCargoCredits"));
            Assert.Null(Show(s, "DemandAll"));
            Assert.Null(Show(s, "HailPrompt"));                // a surrendered wave can't be hailed again

            // The next wave's captain refuses a demand for a third, and that wave turns Aggressive
            // toward the player.
            s = Press("SelectNextWave", "Comms_HailLeave", "Comms_Demand_OneThird");   // seed 9: refused
            Assert.Equal(WaveState.Aggressive, Wave(1).waveState);
            Assert.True(Wave(1).IsAggressiveToPlayer);

            // On the third wave the same Comms_HailLeave action hails and then leaves; leaving
            // closes the options, offers the hail again and keeps the wave Passive.
            s = Press("SelectNextWave", "Comms_HailLeave");
            Assert.NotNull(Show(s, "LeaveHail"));
            s = Press("Comms_HailLeave");
            Assert.Null(Show(s, "LeaveHail"));
            Assert.NotNull(Show(s, "HailPrompt"));
            Assert.Equal(WaveState.Passive, Wave(2).waveState);
        }

        [Fact]
        public void ConvoysSpawnNamedAndLoadedJumpAwayWhenTheirTimeIsUpAndAreReplaced()
        {
            Play.Scene("MainMenu");
            Play.Do("click LoadGame");
            // Each spawned wave logs one line naming its cargo ship and its escort count, and
            // LoadGame spawns three.
            var spawned = Play.Log.Where(l => l.StartsWith("Log: Wave ") && l.Contains(" spawned. Cargo ship ")).ToList();
            Assert.Equal(3, spawned.Count);
            var waves = Object.FindObjectsOfType<Wave>();
            Assert.Equal(3, waves.Length);
            foreach (var wave in waves)
            {
                var cargo = wave.GetComponentInChildren<AICargoShip>();
                var fighters = wave.GetComponentsInChildren<AIFighterShip>();
                // Each wave's cargo ship name and fighter count must match one of the logged
                // lines.
                Assert.Contains(spawned, l => l.EndsWith($"Cargo ship {cargo.ShipName} with {fighters.Length} escort fighters."));
                Assert.All(fighters, f => Assert.False(string.IsNullOrEmpty(f.ShipName)));
                // Each cargo hold is expected to carry between 6 and 120 units in all.
                Assert.InRange(cargo.GetComponent<CargoInventory>().GetTotalCargoQty(), 6, 120);
            }

            var s = Press("SelectNextWave");
            // The "mm:ss" timer is split into minutes and seconds, so "03:25" gives [3, 25].
            var timer = Show(s, "TargetJumpTimer").Split(':').Select(int.Parse).ToArray();
            var first = Cargo(0);
            var controller = first.GetComponentInParent<AICargoController>();
            // This fast-forwards to 2 s before the jump, which for "03:25" is 3*60 + 25 - 2 = 203
            // s; the next 3 s then pass the jump by a second.
            s = FastForward(timer[0] * 60 + timer[1] - 2);
            Assert.Equal(first.ShipName, Show(s, "TargetName"));
            Assert.False(controller.HaveJumpedAway);
            s = FastForward(3);
            Assert.True(controller.HaveJumpedAway);
            Assert.Equal("Scanning ...", Show(s, "TargetName"));
            // The ship's "Ship name:" line is also gone from the screen.
            Assert.DoesNotContain($"Ship {first.ShipName}:", s);

            // 25 s more is enough for the replacement message and a fourth wave, while the number
            // of waves alive stays between 1 and 3.
            FastForward(25);
            Assert.Contains(Play.Log, l => l.StartsWith("Log: A new wave will be instantiated in "));
            Assert.Contains(Play.Log, l => l.StartsWith("Log: Wave 4 spawned. "));
            Assert.InRange(Object.FindObjectsOfType<Wave>().Length, 1, 3);
        }

        [Fact]
        public void EscortsGuardTheirCargoShipAttackAHostilePlayerInRangeAndADamagedCargoShipMaySurrender()
        {
            // Seed 2 decides the cargo ship's surrender below.
            Play.Scene("SpaceEnvironment", 2);
            var cargo = Cargo(0);
            var fighters = Wave(0).GetComponentsInChildren<AIFighterShip>();
            Assert.NotEmpty(fighters);
            // At 300 m the escorts are expected to keep guarding: after 8 s each is within 160 m
            // of its cargo ship, and the player is untouched.
            Behind(cargo, 300f);
            var s = Play.Do("wait 8");                         // guarding: they close on their cargo ship
            Assert.All(fighters, f => Assert.InRange(Vector3.Distance(f.transform.position, cargo.transform.position), 0f, 160f));
            Assert.Equal("100/100", Show(s, "HealthText"));

            // A single PrimaryFire press and release from behind the cargo ship is enough to turn
            // the wave Aggressive.
            Behind(cargo, 300f);
            Play.Do("PrimaryFire 1", "PrimaryFire 0");         // a shot at the convoy makes it hostile
            Assert.Equal(WaveState.Aggressive, Wave(0).waveState);
            // 15 s later the escorts have hit the player, and the fighter that hit is the selected
            // target.
            s = Play.Do("wait 15");
            Assert.NotEqual("100/100", Show(s, "HealthText"));
            Assert.Contains(fighters, f => f.ShipName == Show(s, "TargetName"));   // the attacker is selected

            cargo.Health.TakeDamage(100f, Player);             // below 40 %: seed 2 surrenders
            s = Play.Do("wait 0.02");
            Assert.Equal(WaveState.Surrendered, Wave(0).waveState);
            // This surrender scores 40, where the accepted demand in the hailing test scored 30.
            Assert.Equal("Level: 1 Score: 40", Show(s, "XPText"));
            Assert.NotEmpty(Object.FindObjectsOfType<CargoPickup>());
        }

        [Fact]
        public void SteeringTurnsAndThrottlesTheAIShipsUnderTheirBehaviours()
        {
            Play.Scene("SpaceEnvironment", 2);
            var cargo = Cargo(0);
            var fighter = Wave(0).GetComponentInChildren<AIFighterShip>();
            Vector3 heading = cargo.transform.forward, fighterHeading = fighter.transform.forward;
            float gap = Vector3.Distance(fighter.transform.position, cargo.transform.position);
            Behind(cargo, 400f);
            var s = Press("SelectNextWave");
            // The cargo ship starts at rest.
            Assert.Equal("Speed: 0 m/s", Show(s, "TargetSpeed"));
            s = Play.Do("wait 10");
            Assert.Equal("Speed: 6 m/s", Show(s, "TargetSpeed"));          // wandering at 0.3 of 20 m/s
            // Over the 10 s both headings change by at least 2 degrees, and the fighter ends
            // closer to its cargo ship than it started.
            Assert.InRange(Vector3.Angle(heading, cargo.transform.forward), 2f, 180f);
            Assert.InRange(Vector3.Angle(fighterHeading, fighter.transform.forward), 2f, 180f);
            Assert.True(Vector3.Distance(fighter.transform.position, cargo.transform.position) < gap);

            Wave(0).AttackPlayer();                          // now they chase the player
            // After 5 s of chasing, the fighter is closer to the player and points within 45
            // degrees of it.
            float range = Vector3.Distance(fighter.transform.position, Player.transform.position);
            Play.Do("wait 5");
            var toPlayer = Player.transform.position - fighter.transform.position;
            Assert.True(toPlayer.magnitude < range);
            Assert.InRange(Vector3.Angle(fighter.transform.forward, toPlayer), 0f, 45f);
        }

        [Fact]
        public void DamageShowsOnTheHudWithEffectsRepairsKillsRewardTheKillerAndDeathShowsTheScreen()
        {
            Play.Scene("SpaceEnvironment", 2);
            var enemy = Wave(0).GetComponentInChildren<AIFighterShip>();
            GameObject smoke = Scenes.Find("Smoke"), fire = Scenes.Find("Fire");
            Player.Health.TakeDamage(50f, enemy);                             // on the smoke's threshold: not below it
            Assert.False(smoke.activeSelf);
            // 5 more damage brings health to 45 of 100, below 50, so the smoke shows and the fire
            // stays off.
            Player.Health.TakeDamage(5f, enemy);
            var s = Play.Do("wait 0.02");
            Assert.Equal("45/100", Show(s, "HealthText"));
            Assert.Equal("0.45", Show(s, "HealthBar"));
            Assert.Equal(enemy.ShipName, Show(s, "TargetName"));               // the attacker is selected
            Assert.True(smoke.activeSelf);
            Assert.False(fire.activeSelf);
            // 25 more leaves 20, and the fire shows.
            Player.Health.TakeDamage(25f, enemy);
            s = Play.Do("wait 4.5");                                          // no repair within 5 s of a hit
            Assert.Equal("20/100", Show(s, "HealthText"));
            Assert.True(fire.activeSelf);
            s = Play.Do("wait 10");                                           // then 3 HP/s
            // Repair starts 5 s after the last hit and 14.5 s have passed, so about 9.5 s at 3
            // HP/s adds 28.5 to 20, a bar of about 0.485; at that health the fire is off and the
            // smoke still on.
            Assert.InRange(float.Parse(Show(s, "HealthBar")), 0.4f, 0.49f);
            Assert.False(fire.activeSelf);
            Assert.True(smoke.activeSelf);

            enemy.Health.TakeDamage(1000f, Player);
            s = Play.Do("wait 0.02");
            // The fighter kill scores 25, and the dead ship is deactivated and gone from the
            // screen.
            Assert.Equal("Level: 1 Score: 25", Show(s, "XPText"));
            Assert.False(enemy.gameObject.activeInHierarchy);
            Assert.DoesNotContain($"Ship {enemy.ShipName}:", s);

            Assert.Null(Show(s, "DeathText"));
            Player.Health.TakeDamage(1000f, Cargo(0));
            // 2.1 s after the killing blow the death screen shows, with a button back to the main
            // menu.
            s = Play.Do("wait 2.1");
            Assert.Equal("0/100", Show(s, "HealthText"));
            Assert.Equal("Your ship was destroyed", Show(s, "DeathText"));
            Assert.NotNull(Commands.FindButton("LoadMainMenu"));
        }

        [Fact]
        public void ExperienceRaisesTheLevelWithItsHealthAndSpeedAndShowsTheSplashAndMusicCue()
        {
            Play.Scene("SpaceEnvironment");
            // The 20 damage comes first so the level-up's effect on health can be read.
            Player.Health.TakeDamage(20f, Cargo(0));
            var s = Play.Do("wait 0.02");
            Assert.Equal("Level: 1 Score: 0", Show(s, "XPText"));
            Assert.Equal("80/100", Show(s, "HealthText"));
            Assert.Equal(0f, Parameter("MusicController", "LevelUp"));

            GameManager.GivePlayerXP(300f);                   // past 100 and 250: level 3
            s = Play.Do("wait 0.5");
            Assert.Equal("Level: 3 Score: 300", Show(s, "XPText"));
            // At level 3 the XP bar shows 0.20, and the maximum health rises to 140 while the 20
            // damage taken stays, giving 120/140.
            Assert.Equal("0.20", Show(s, "XPBar"));
            Assert.Equal("120/140", Show(s, "HealthText"));
            Assert.Equal("3", Show(s, "LevelUpLevel"));
            // The music's LevelUp parameter is 1, and the splash shows level 3.
            Assert.Equal(1f, Parameter("MusicController", "LevelUp"));

            s = Play.Do("IncreaseThrottle 1", "wait 3", "IncreaseThrottle 0", "wait 5");
            Assert.Equal("55 m/s", Show(s, "Speed"));                     // 50 m/s x 1.1
            Assert.Null(Show(s, "LevelUpLevel"));                         // the splash has faded
        }

        [Fact]
        public void DialogueShowsOneLineAtATimeHoldsBackRepeatedBarksPausesAndStopsSilentLines()
        {
            Play.Scene("SpaceEnvironment");
            // The hail queues the captain's greeting, which shows first.
            var s = Press("SelectNextWave", "Comms_HailLeave");
            var captain = Cargo(0).GetComponentInParent<AICargoController>();
            var greeting = $"{captain.CaptainName}: {captain.CaptainGreetingLine}";
            Assert.Equal(greeting, Show(s, "SubtitleLine"));
            // The second Player_Leave is refused because it was just queued, so the greeting keeps
            // playing with a leave and a second greeting behind it.
            s = Press("Comms_HailLeave", "Comms_HailLeave", "Comms_HailLeave");   // leave, hail, leave again
            Assert.Equal(greeting, Show(s, "SubtitleLine"));
            Assert.Contains("Warning: Will not queue Player_Leave because it was just queued", Play.Log);

            // Start pauses, and 20 s of pause neither moves the line on nor trips the watchdog.
            s = Press("Start");
            s = Play.Do("wait 20");
            Assert.Contains("(paused)", s);
            Assert.Equal(greeting, Show(s, "SubtitleLine"));
            Assert.DoesNotContain("Warning: Dialogue file failed to stop on its own.", Play.Log);

            // The timeout is read from the DialogueManager, so these waits follow the scene's
            // setting.
            float watchdog = Host.Get<float>(DialogueManager.Instance, "watchdogTimeout");   // the scene's value
            Press("Start");
            // After resuming, the greeting holds until just short of the timeout.
            Assert.Equal(greeting, Show(Play.Do($"wait {watchdog - 0.5f}"), "SubtitleLine"));
            s = Play.Do("wait 0.5");                                          // silent: the watchdog ends it
            Assert.Contains("Warning: Dialogue file failed to stop on its own.", Play.Log);
            Assert.Equal("Player: Never mind. Safe travels.", Show(s, "SubtitleLine"));
            // Next comes the second hail's greeting, and one more timeout later the queue is
            // empty.
            Assert.Equal(greeting, Show(Play.Do($"wait {watchdog}"), "SubtitleLine"));
            Assert.Null(Show(Play.Do($"wait {watchdog}"), "SubtitleLine"));
        }

        [Fact]
        public void CargoIsCountedDroppedByASurrenderingShipAndPickedUpByThePlayer()
        {
            Play.Scene("SpaceEnvironment", 9);
            var hold = Cargo(0).GetComponent<CargoInventory>();
            // The hold's figures are taken before any demand, for comparison with the drops and
            // the player's hold.
            int credits = hold.credits, food = hold.food, total = hold.GetTotalCargoQty();
            var s = Press("SelectNextWave");
            Assert.Equal($"Credits: \t {credits}", Show(s, "TargetCargoCredits"));
            // Cargo lines pad the label with spaces and a tab before the number.
            Assert.Equal($"Food:    \t {food}", Show(s, "TargetCargoFood"));
            Assert.Equal("Credits: \t 0", Show(s, "PlayerCargoCredits"));

            s = Press("Comms_HailLeave", "Comms_Demand_All");             // seed 9: all of it
            var drops = Object.FindObjectsOfType<CargoPickup>();
            // Demanding everything moves every unit into pickups: their totals add up to the
            // hold's former total, and the hold is now empty.
            Assert.Equal(total, drops.Sum(d => d.GetComponent<CargoInventory>().GetTotalCargoQty()));
            Assert.Equal(0, hold.GetTotalCargoQty());
            Assert.Equal("Credits: \t 0", Show(s, "TargetCargoCredits"));

            // The player is put 100 m behind the first drop along z and faces +z, so the drop
            // marker reads 100 m and 0.0 right.
            Player.transform.position = drops[0].transform.position + new Vector3(0f, 0f, -100f);
            Player.transform.rotation = Quaternion.identity;
            s = Play.Do("wait 0.02");
            Assert.StartsWith("Cargo drop: 100 m, 0.0 right", s.Split('\n').First(l => l.StartsWith("Cargo drop")));
            // Full throttle toward the drops collects them all, and the player's hold then has
            // what the cargo ship had.
            s = Play.Do("IncreaseThrottle 1", "wait 2", "IncreaseThrottle 0", "wait 4");
            Assert.Empty(Object.FindObjectsOfType<CargoPickup>());
            Assert.Equal($"Credits: \t {credits}", Show(s, "PlayerCargoCredits"));
            Assert.Equal($"Food:    \t {food}", Show(s, "PlayerCargoFood"));
            Assert.Equal(total, Player.GetComponent<CargoInventory>().GetTotalCargoQty());
        }

        [Fact]
        public void StartPausesAndResumesSelectLeavesForTheMenuAndDeathStoresTheScore()
        {
            Play.Scene("SpaceEnvironment");
            var s = Play.Do("IncreaseThrottle 1", "wait 0.5", "IncreaseThrottle 0");
            // While paused, the header line ends with "(paused) ==" and the speed shown stays the
            // same over 2 s.
            s = Press("Start");
            Assert.EndsWith("(paused) ==", s.Split('\n')[0].TrimEnd('\r'));
            var speed = Show(s, "Speed");
            s = Play.Do("wait 2");
            Assert.Equal(speed, Show(s, "Speed"));
            Assert.Contains("(paused)", s);
            s = Press("Start", "Select");                                   // resumed: Select does nothing
            Assert.StartsWith("== SpaceEnvironment", s);
            Assert.DoesNotContain("(paused)", s);
            Assert.NotEqual(speed, Show(Play.Do("wait 0.5"), "Speed"));
            // Start then Select while paused leaves for the menu.
            s = Press("Start", "Select");
            Assert.StartsWith("== MainMenu", s);

            PlayerPrefs.SetFloat("HighScore0", 500f);                      // an earlier game's score
            Play.Do("click LoadGame");
            Cargo(0).Health.TakeDamage(1000f, Player);                     // 60 points
            Player.Health.TakeDamage(1000f, Cargo(1));
            s = Press("Start");
            Assert.DoesNotContain("(paused)", s);                          // the dead can't pause
            // The earlier 500 keeps slot 0, and this game's 60 goes into slot 1.
            Assert.Equal(500f, PlayerPrefs.GetFloat("HighScore0"));
            Assert.Equal(60f, PlayerPrefs.GetFloat("HighScore1"));
            Assert.StartsWith("== MainMenu", Press("Select"));
        }

        /// <summary>
        /// A test element for WeightedRandom: a string value with a fixed weight.
        /// </summary>
        private class Weighted : IWeightedElement<string>
        {
            public Weighted(string value, float weight) { Value = value; Weight = weight; }
            public float Weight { get; }
            public string Value { get; }
        }

        [Fact]
        public void DesignerHelpersPickByWeightJoinTheTopLeaderRemoveNotesAndFadeCanvases()
        {
            Play.Scene("SpaceEnvironment", 3);
            var items = new IWeightedElement<string>[] { new Weighted("never", 0f), new Weighted("rare", 1f), new Weighted("common", 3f) };
            // With weights 0, 1 and 3, 400 picks are expected to give "rare" about 400 * 1/4 = 100
            // times (60 to 140 allowed) and never the item weighted 0.
            var picks = Enumerable.Range(0, 400).Select(_ => WeightedRandom.GetRandomItem(items)).ToList();
            Assert.DoesNotContain("never", picks);
            Assert.InRange(picks.Count(p => p == "rare"), 60, 140);

            var leader = new GameObject("Leader").AddComponent<ShipFormation>();
            var wing = new GameObject("Wing").AddComponent<ShipFormation>();
            var tail = new GameObject("Tail").AddComponent<ShipFormation>();
            // Tail follows Wing, which follows Leader.
            Host.Set(wing, "SquadLeader", leader);
            Host.Set(tail, "SquadLeader", wing);
            // Joining through Tail returns the top of the chain, Leader, and Leader joining
            // returns itself.
            Assert.Same(leader, tail.JoinFormation(new GameObject("Newcomer").AddComponent<ShipFormation>()));
            Assert.Same(leader, leader.JoinFormation(tail));

            // After one frame the EditorNote is gone, while the GameObject and its other
            // components, such as the ship's health, remain.
            var note = Player.gameObject.AddComponent<EditorNote>();
            Play.Do("wait 0.02");
            Assert.False(note);
            Assert.NotNull(Player.GetComponent<ShipHealth>());

            var fader = Scenes.Find("LevelUpSplash").GetComponent<CanvasFader>();
            bool done = false;
            fader.SetCallBackAction(() => done = true);
            // Fading in takes about half a second: alpha is 0.4 to 0.6 at 0.26 s and 1 after 0.56
            // s, by which time the callback has run.
            fader.FadeIn();
            Assert.Equal("Level up!", Show(Play.Do("wait 0.26"), "LevelUpTitle"));
            Assert.InRange(fader.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
            Play.Do("wait 0.3");
            Assert.Equal(1f, fader.GetComponent<CanvasGroup>().alpha);
            Assert.True(done);
            done = false;
            // While fading out, the splash still shows at 2.2 s and is gone by 2.6 s, and the
            // callback runs again.
            fader.FadeOut();
            Assert.Equal("Level up!", Show(Play.Do("wait 2.2"), "LevelUpTitle"));
            Assert.Null(Show(Play.Do("wait 0.4"), "LevelUpTitle"));
            Assert.True(done);
        }
    }
}
