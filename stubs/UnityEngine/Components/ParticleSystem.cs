// Stand-in for the engine's ParticleSystem (UnityEngine): holds its settings, through the old properties and the module views alike; simulates nothing.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField]
            private ParticleSystemCurveMode m_Mode;

            [SerializeField]
            private float m_ConstantMin;

            [SerializeField]
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_Mode; }
                set { m_Mode = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField]
            private Color m_Color;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
            }

            public Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        // A view of the system's main settings; writes go through to the system.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(m_System.m_StartColor); }
                // Only the gradient's single color is kept here, while Unity's MinMaxGradient can
                // also carry gradients and two-color ranges for a start color.
                set { m_System.m_StartColor = value.color; }
            }
        }

        // A view of the system's emission settings; writes go through to the system.
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }
        }

        [SerializeField]
        private Color m_StartColor = Color.white;

        [SerializeField]
        private float m_StartSpeed = 5f;

        [SerializeField]
        private float m_StartSize = 1f;

        [SerializeField]
        private bool m_Loop = true;

        [SerializeField]
        private bool m_EmissionEnabled = true;

        [SerializeField]
        private MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool enableEmission
        {
            get { return m_EmissionEnabled; }
            set { m_EmissionEnabled = value; }
        }

        // The constant emission rate (setting it makes the rate a constant).
        public float emissionRate
        {
            get { return m_Rate.constantMax; }
            set { m_Rate = new MinMaxCurve(value); }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public float startSpeed
        {
            get { return m_StartSpeed; }
            set { m_StartSpeed = value; }
        }

        public float startSize
        {
            get { return m_StartSize; }
            set { m_StartSize = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }
    }
}
