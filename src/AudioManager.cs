/*
 * Plays one-shot audio clips by creating a temporary game object with its own AudioSource, placed
 * at a world point, or at an emitter transform and parented to it. The shorter Play overloads
 * default volume and pitch to 1 and forward to the four-argument versions. One shared instance
 * lives in _instance. Awake claims it and keeps it across scene loads, and the Instance getter
 * creates one when none exists.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance = null;
    protected AudioManager() {}

    public bool IsPlaying { get; set; }

    public static AudioManager Instance 
    {
        get 
        {
            if (_instance == null) {
                Debug.LogWarning("No singleton exists! Creating new one.");
                GameObject go = new GameObject("MyAudioManager");
                // AddComponent runs Awake on the new component, which already stores it in
                // _instance.
                _instance = go.AddComponent<AudioManager>();
            }

            return _instance;
        }
    }
    public AudioSource Play(AudioClip clip, Transform emitter) {
        return Play (clip, emitter, 1f, 1f);
    }

    public AudioSource Play(AudioClip clip, Transform emitter, float volume) {
        return Play (clip, emitter, volume, 1f);
    }

    public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch) {
        //Create an empty game object
        GameObject go = new GameObject ("Audio: " + clip.name);
        go.transform.position = emitter.position;
        // Parenting makes the sound follow the moving emitter, and destroying the emitter also
        // destroys the sound object.
        go.transform.parent = emitter;

        //Create the source
        AudioSource source = go.AddComponent<AudioSource> ();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play ();
        // The object is destroyed after clip.length seconds, measured at normal pitch.
        Destroy (go, clip.length);
        return source;
    }

    public AudioSource Play(AudioClip clip, Vector3 point) {
        return Play (clip, point, 1f, 1f);
    }

    public AudioSource Play(AudioClip clip, Vector3 point, float volume) {
        return Play (clip, point, volume, 1f);
    }

    public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch) {
        //Create an empty game object
        GameObject go = new GameObject ("Audio: " + clip.name);
        go.transform.position = point;

        //Create the source
        AudioSource source = go.AddComponent<AudioSource> ();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play ();
        Destroy (go, clip.length);
        return source;
    }

    void Awake() {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (_instance != this) {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            // Only the duplicate component is removed; its game object stays.
            DestroyImmediate(this);
        }

    }
}
