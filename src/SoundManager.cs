/*
 * Keeps one persistent SoundManager that plays background music on its own AudioSource with
 * coroutine fades, and sound effects through SFXPlayer objects keyed by clip name. Each clip name
 * has at most one player. That player sits in the active list while playing; once FixedUpdate sees
 * it stopped, it is deactivated and held in the pool list until a later request moves it back.
 * Both music and effects check the player's volume flags before doing anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
    private static SoundManager instance = null;
    private AudioSource m_bgmAudioSource;
    private Transform m_sfxPoolTransform;
    private string m_bgmClipName = string.Empty;

    private Dictionary<string, SFXPlayer> m_sfxPoolList = new Dictionary<string, SFXPlayer>();
    /// <summary>
    /// Scratch list for FixedUpdate, which cannot remove entries from m_sfxUsedList while
    /// enumerating it without an InvalidOperationException.
    /// </summary>
    private Dictionary<string, SFXPlayer> m_tempList = new Dictionary<string, SFXPlayer>();
    private Dictionary<string, SFXPlayer> m_sfxUsedList = new Dictionary<string, SFXPlayer>();

    public static SoundManager Get
    {
        get { return instance; }
    }

    void Awake()
    {
        // A second instance destroys its own GameObject, so Get keeps returning the first one.
        if (null != instance && instance != this)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Initialize();
        }
    }
    
    void Initialize()
    {
        instance = this;

        // DontDestroyOnLoad only works on root objects, so a manager placed under a parent is left
        // to the scene's lifetime.
        if (null == transform.parent)
        {
            DontDestroyOnLoad(this);
        }

        m_bgmAudioSource = gameObject.AddComponent<AudioSource>();

        gameObject.AddComponent<AudioListener>();

        // Effect players are parented to this separate root so they survive scene loads along with
        // the manager.
        m_sfxPoolTransform = new GameObject("sfxPool").transform;
        DontDestroyOnLoad(m_sfxPoolTransform);
    }

    public void DestroySoundManager()
    {
        ClearSFXList();
        StopMusic(0.0f);
        Destroy(gameObject);
        // Get returns null after this until another SoundManager wakes up.
        instance = null;
    }

    public void StopAll()
    {
        foreach (KeyValuePair<string, SFXPlayer> data in m_sfxUsedList)
        {
            if (data.Value.IsPlaying())
                data.Value.Stop();
        }

        ClearSFXList();
    }

    public void PlaySFX(string clipName)
    {
        if (false == GameManager.Get.playerInfo.SFXVolume)
            return;

        // A pooled player is reactivated and moved back to the active list, and a clip that is
        // already active is replayed as another one-shot on the same player. Otherwise the clip is
        // loaded from Resources/SFX and a new player is made; a clip that fails to load is not
        // cached, so every call loads it again.
        if (m_sfxPoolList.ContainsKey(clipName))
        {
            SFXPlayer player = m_sfxPoolList[clipName];

            m_sfxPoolList.Remove(clipName);

            player.gameObject.SetActive(true);

            player.Play(1f);

            m_sfxUsedList.Add(clipName, player);
        }
        else if (m_sfxUsedList.ContainsKey(clipName))
        {
            SFXPlayer player = m_sfxUsedList[clipName];
            player.Play(1f);
        }
        else
        {//생성
            AudioClip sfxClip = Resources.Load<AudioClip>("SFX/" + clipName);

            if (null == sfxClip)
                return;

            GameObject sfxUnit = new GameObject("SFX_Player");
            sfxUnit.transform.parent = m_sfxPoolTransform;
            SFXPlayer player = sfxUnit.AddComponent<SFXPlayer>();
            player.SfxClip = sfxClip;
            player.Play(1f);
            m_sfxUsedList.Add(clipName, player);
        }
    }

    public void PlaySFX3D(string clipName, Vector3 postion)
    {
        if (false == GameManager.Get.playerInfo.SFXVolume)
            return;

        // PlaySFX and PlaySFX3D share the same lists, so one clip name maps to a single player for
        // both.
        if (m_sfxPoolList.ContainsKey(clipName))
        {
            SFXPlayer player = m_sfxPoolList[clipName];

            m_sfxPoolList.Remove(clipName);

            player.gameObject.SetActive(true);

            player.Play(1f, postion);

            m_sfxUsedList.Add(clipName, player);
        }
        else if (m_sfxUsedList.ContainsKey(clipName))
        {
            // Play with a position replaces the source clip and restarts it, so repeating a 3D
            // clip that is still playing cuts the earlier sound off instead of overlapping it.
            SFXPlayer player = m_sfxUsedList[clipName];
            player.Play(1f, postion);
        }
        else
        {//생성
            AudioClip sfxClip = Resources.Load<AudioClip>("SFX/" + clipName);

            if (null == sfxClip)
                return;

            GameObject sfxUnit = new GameObject("SFX3D_Player");
            sfxUnit.transform.parent = m_sfxPoolTransform;
            SFXPlayer player = sfxUnit.AddComponent<SFXPlayer>();
            player.SfxClip = sfxClip;
            player.Play(1f, postion);
            m_sfxUsedList.Add(clipName, player);
        }
    }

    public void ClearSFXList()
    {
        foreach (KeyValuePair<string, SFXPlayer> data in m_sfxUsedList)
        {
            if (null != data.Value.gameObject)
                Destroy(data.Value.gameObject);
        }
        m_sfxUsedList.Clear();

        foreach (KeyValuePair<string, SFXPlayer> data in m_sfxPoolList)
        {
            if (null != data.Value.gameObject)
                Destroy(data.Value.gameObject);
        }
        m_sfxPoolList.Clear();
    }

    public void ApplyMusicVolume()
    {
        m_bgmAudioSource.volume = GameManager.Get.playerInfo.BGMVolume ? 0.5f : 0;
    }

    /// <summary>
    /// Returns without change for an empty name, the clip already playing or music switched off. A
    /// current track is first stopped with no fade, and since that coroutine never yields, it
    /// finishes before the new one starts.
    /// </summary>
    public void PlayMusic(string bgmClipName, float fadeTime = 0)
    {
        if (string.IsNullOrEmpty(bgmClipName) || m_bgmClipName.Equals(bgmClipName) || GameManager.Get.playerInfo.BGMVolume == false)
            return;

        if (!string.IsNullOrEmpty(m_bgmClipName))
        {
            StartCoroutine(_StopMusic(0.0f));
        }

        StartCoroutine(_playMusic(bgmClipName, fadeTime));
    }

    public void StopMusic(float fadeTime = 0)
    {
        if (GameManager.Get.playerInfo.BGMVolume == false || string.IsNullOrEmpty(m_bgmClipName))
            return;
        StartCoroutine(_StopMusic(fadeTime));
    }

    /// <summary>
    /// The name is cleared at once so PlayMusic accepts a new clip during the fade; with fadeTime 2
    /// and a start volume of 1, the volume is 0.5 after one second.
    /// </summary>
    private IEnumerator _StopMusic(float fadeTime)
    {
        m_bgmClipName = string.Empty;

        float curFadeTime = 0f;

        if (0 < fadeTime)
        {
            float defVolume = m_bgmAudioSource.volume;

            while (curFadeTime < fadeTime)
            {
                curFadeTime += Time.deltaTime;
                m_bgmAudioSource.volume = Mathf.Lerp(defVolume, 0f, curFadeTime / fadeTime);
                yield return true;
            }
        }

        m_bgmAudioSource.volume = 0f;
        m_bgmAudioSource.Stop();
        m_bgmAudioSource.clip = null;
    }

    private IEnumerator _playMusic(string audioClipName, float fadeTime)
    {
        AudioClip audioClip = Resources.Load<AudioClip>("BGM/" + audioClipName);
        m_bgmClipName = audioClipName;
        m_bgmAudioSource.clip = audioClip;

        if (0 < fadeTime)
        {
            m_bgmAudioSource.volume = 0;
            m_bgmAudioSource.Play();
            float curFadeTime = 0f;

            while (curFadeTime < fadeTime)
            {
                curFadeTime += Time.deltaTime;
                m_bgmAudioSource.volume = Mathf.Lerp(0f, 1f, curFadeTime / fadeTime);
                yield return true;
            }
        }
        else
        {
            // Without a fade the volume is 1 when music is on, while ApplyMusicVolume sets 0.5, so
            // the level depends on which of them ran last.
            m_bgmAudioSource.volume = GameManager.Get.playerInfo.BGMVolume ? 1f : 0f;
            m_bgmAudioSource.Play();
        }

        m_bgmAudioSource.loop = true;
    }

    void FixedUpdate()
    {
        // Finished players are collected first, then deactivated and moved to the pool, so a later
        // request can replay the clip from the pool without loading it again.
        foreach (KeyValuePair<string, SFXPlayer> data in m_sfxUsedList)
        {
            if (false == data.Value.IsPlaying())
            {
                m_tempList.Add(data.Key, data.Value);
            }
        }

        foreach (KeyValuePair<string, SFXPlayer> data in m_tempList)
        {
                data.Value.gameObject.SetActive(false);

                m_sfxPoolList.Add(data.Key, data.Value);

                m_sfxUsedList.Remove(data.Key);
        }
        m_tempList.Clear();
    }
}
