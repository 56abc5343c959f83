/*
 * Keeps one persistent holder of enemy voice clips. The first instance becomes the static instance
 * and survives scene loads, while any later copy destroys its own game object.
 */
using UnityEngine;

public class EnemySoundsManager : MonoBehaviour
{
    public static EnemySoundsManager instance;

    public AudioClip[] enemyGeberSounds;
    public AudioClip[] enemyWhatTheSounds;
    public AudioClip[] enemyISeeYouSounds;

    void Awake()
    {
        if(instance && (instance != this))
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

}
