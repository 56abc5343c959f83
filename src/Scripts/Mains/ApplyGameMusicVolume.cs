using UnityEngine;

public class ApplyGameMusicVolume : MonoBehaviour {

    void Start ()
    {
        if(TheGame.instance != null)
        {
            AudioSource aus = GetComponent<AudioSource>();
            if (aus)
                aus.volume *= TheGame.instance.musicVolume;
        }
    }
}
