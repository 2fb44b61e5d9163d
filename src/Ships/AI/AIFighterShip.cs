using StellarRaider.AI;

namespace StellarRaider.Ships.AI
{
    /// <summary>
    /// Escort fighter's ship; its name is the one the wave gave its controller.
    /// </summary>
    public class AIFighterShip : AIShip
    {
        private AIFighterController controller;

        public override string ShipName => controller.ShipName;

        protected override void Awake()
        {
            base.Awake();
            controller = GetComponentInParent<AIFighterController>();
        }
    }
}
