using UnityEngine;

[System.Serializable]
public class SoundClip
{
    [SerializeField] public AudioClip clip;
    /// <summary>
    /// Range only limits the inspector slider to 0..1; values set from code are not clamped.
    /// </summary>
    [Range(0.0f, 1.0f)]                // Clamp values https://youtu.be/adGdvSuyMc0?t=235
    public float volume = 1.0f;        // Can't use original range value 0 <-> 100 in sound engineering, [User warned]
}
