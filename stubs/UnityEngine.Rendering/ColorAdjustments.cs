// Stand-in for UnityEngine.Rendering.HighDefinition.ColorAdjustments (HDRP's colour adjustments
// volume component): contrast (-100..100) and post exposure in EV, both 0 by default.
namespace UnityEngine.Rendering.HighDefinition
{
    public class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public FloatParameter postExposure = new FloatParameter(0f);
    }
}
