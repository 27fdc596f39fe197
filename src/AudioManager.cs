using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name through one audio source.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private List<AudioClip> sounds = new List<AudioClip>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A one-shot may overlap the sound already playing; otherwise the source restarts with the clip.
    /// </summary>
    public void Play(string name, bool oneShot)
    {
        AudioClip sound = sounds.Find(clip => clip.name == name);
        if (oneShot)
        {
            audioSource.PlayOneShot(sound);
            return;
        }
        audioSource.clip = sound;
        audioSource.Play();
    }
}
