/*
 * Stores an Inspector-set destination transform and audio clip, exposing both read-only through
 * getters.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
    [SerializeField] private Transform destination; // Nơi đến
    [SerializeField] private AudioClip musicSwitch; // Âm thanh chuyển nhạc
    /// <summary>
    /// Returns the assigned reference unchecked, so callers handle any unset value.
    /// </summary>
    public Transform GetDestination()
    {
        return destination;
    }
    public AudioClip GetMusicClip()
    {
        return musicSwitch;
    }

}
