using UnityEngine;

/// <summary>
/// Plays the level's music on its AudioSource; one instance is reached through Instance.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance { get; private set; }

    private AudioSource music;

    private void Awake()
    {
        Instance = this;
        music = GetComponent<AudioSource>();
    }

    public void PlayMusic(AudioClip clip)
    {
        music.clip = clip;
        music.Play();
    }
}
