using UnityEngine;

// Plays the game's sounds by name and keeps the music and FX mute state through every scene

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;

    [System.NonSerialized]
    public AudioSource source;
}

public class AudioManager : MonoBehaviour
{
    // The looping sound is the music, the others are effects
    public Sound[] sounds;

    public bool muteFX;
    public bool mutedMusic;

    private static AudioManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)//If it gets here it means an instance already exists, so destroy this one
        {
            Destroy(gameObject);
            return; //Exit the Awake function
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.loop = s.loop;
        }
    }

    void Start()
    {
        UnmuteMusic();
    }

    public void Play(string name)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound " + name + " not found!");
            return;
        }

        if (s.loop ? mutedMusic : muteFX)
        {
            return;
        }
        s.source.Play();
    }

    public void MuteMusic()
    {
        mutedMusic = true;
        foreach (Sound s in sounds)
        {
            if (s.loop)
            {
                s.source.Stop();
            }
        }
    }

    public void UnmuteMusic()
    {
        mutedMusic = false;
        foreach (Sound s in sounds)
        {
            if (s.loop)
            {
                s.source.Play();
            }
        }
    }

    public void MuteFX()
    {
        muteFX = true;
    }

    public void UnmuteFX()
    {
        muteFX = false;
    }
}
