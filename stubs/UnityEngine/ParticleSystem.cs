// Stand-in for Unity's ParticleSystem and ParticleSystemRenderer (UnityEngine): Play fires one shot along the
// system's forward (length startSpeed x startLifetime) with Physics.Raycast and, on a hit, sends
// OnParticleCollision(hit GameObject) to every script on the particle system's own GameObject.
// main and emission are struct proxies that write through to the system, as in Unity.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;
            public MinMaxCurve(float constant) { m_Constant = constant; }
            public float constant { get => m_Constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSpeed { set => ps.m_StartSpeed = value; }
            public MinMaxCurve startLifetime { set => ps.m_StartLifetime = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
        }

        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        /// <summary>Stand-in only: how many shots Play has fired.</summary>
        public int ShotCount { get; private set; }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!gameObject.activeInHierarchy) return;   // as Unity: an inactive system does not play
            ShotCount++;
            float length = m_StartSpeed.constant * m_StartLifetime.constant;
            if (!Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, length)) return;
            GameObject hitObject = hit.collider.gameObject;
            foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
                if (script != null) Host.Send(script, "OnParticleCollision", hitObject);
        }
    }

    public class ParticleSystemRenderer : Component
    {
        public Material material;
    }
}
