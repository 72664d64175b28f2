// Stand-in for the volume framework of Unity's render pipelines (UnityEngine.Rendering): a
// Volume holds a profile, a profile its components, a component its parameters. Nothing is
// drawn; the parameters keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile { get; set; }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>The profile's component of exactly type T, if it has one.</summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.FirstOrDefault(c => c != null && c.GetType() == typeof(T));
            return component != null;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    [Serializable]
    public class VolumeParameter<T>
    {
        [SerializeField] protected T m_Value;

        public VolumeParameter(T value) => m_Value = value;

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value) : base(value) { }
    }

    /// <summary>A float kept within min..max.</summary>
    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max) : base(value)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value) : base(value) { }
    }
}
