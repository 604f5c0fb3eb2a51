using UnityEngine;

public class AudioClipsManager : MonoBehaviour
{
    public static AudioClipsManager _instance = null;

    // The clips that a complete language pack holds, each as <name>.mp3.
    public string[] AudioClipsArray;

    private void Awake()
    {
        _instance = this;
    }
}
