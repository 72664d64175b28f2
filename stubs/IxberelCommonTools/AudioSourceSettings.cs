// Stand-in for the common tools library's AudioSourceSettings (IxberelCommonTools): the type of
// the settings IAudioSourceSettings exposes; nothing in src reads a member of it.
using System;

namespace IxberelCommonTools
{
    [Serializable]
    public class AudioSourceSettings
    {
    }
}
