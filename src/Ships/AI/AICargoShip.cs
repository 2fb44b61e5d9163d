using StellarRaider.AI;

namespace StellarRaider.Ships.AI
{
    /// <summary>
    /// Convoy's cargo ship; its name comes from the cargo ship details its controller was set up with.
    /// </summary>
    public class AICargoShip : AIShip
    {
        private AICargoController controller;

        public override string ShipName => controller.ShipName;

        protected override void Awake()
        {
            base.Awake();
            controller = GetComponentInParent<AICargoController>();
        }
    }
}
