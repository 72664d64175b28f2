/*
 * Lets a component expose its audio source settings for reading and replacement.
 */
namespace IxberelCommonTools
{
    public interface IAudioSourceSettings
    {
        AudioSourceSettings settings { get; set; }
    }
}
