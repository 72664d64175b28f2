/*
 * Adjusts camera image settings: a polarity toggle with no argument, plus zoom, gain and offset
 * set by float.
 */
namespace Dalvovo.Application.PS.Services
{
    public interface ICameraParameters
    {
        void TogglePolarity();

        void ChangeZoom(float value);

        void ChangeGain(float value);

        void ChangeOffset(float value);
    }
}
