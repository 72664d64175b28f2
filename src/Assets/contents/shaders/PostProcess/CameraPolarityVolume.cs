using UnityEngine.Rendering;

namespace contents.shaders.PostProcess
{
    /// <summary>
    /// Post-process volume component of the camera's polarity: 1 shows the image with its colours
    /// inverted, 0 as it is.
    /// </summary>
    public class CameraPolarityVolume : VolumeComponent
    {
        public IntParameter invertColors = new IntParameter(0);
    }
}
