// Stand-in for the community DoubleAudioSource music cross-fader: a plain stand-in written from the game's calls; it keeps the clip and volume and plays nothing.
using UnityEngine;

public class DoubleAudioSource : MonoBehaviour
{
    public AudioClip clip { get; private set; }
    public float volume { get; private set; }

    public bool isPlaying { get { return clip != null; } }

    public void CrossFade(AudioClip clip, float maxVolume, float fadingTime, float delay)
    {
        this.clip = clip;
        volume = maxVolume;
    }
}
