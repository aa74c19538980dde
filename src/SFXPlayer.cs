/*
 * Gives one GameObject its own AudioSource, added in Awake, that plays the assigned clip either by
 * replacing the source clip at a position or as an overlapping one-shot; SoundManager polls
 * IsPlaying to return idle players to its pool.
 */
using UnityEngine;

public class SFXPlayer : MonoBehaviour {

    private AudioSource m_audioSource;
    private AudioClip m_sfxClip;

    private void Awake()
    {
        m_audioSource = gameObject.AddComponent<AudioSource>();
    }

    public AudioClip SfxClip
    {
        get { return m_sfxClip; }
        set { m_sfxClip = value; }
    }
    
    public bool IsPlaying()
    {
        return m_audioSource.isPlaying;
    }

    public void Play(float volume, Vector3 position)
    {
        m_audioSource.volume = volume;
        m_audioSource.clip = m_sfxClip;
        m_audioSource.Play();
        transform.position = position;
    }

    public void Play(float volume)
    {
        m_audioSource.PlayOneShot(m_sfxClip, volume);
    }

    public void Stop()
    {
        m_audioSource.Stop();
    }
}
