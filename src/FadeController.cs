/*
 * Plays a full-screen transition: a sprite animation covers the screen, a callback runs while it
 * is covered, then the animation plays backwards. StartFadeInOut stores the callback and starts
 * FadeInOut, which shows the fade-in logo and steps the sprite from sin_00 to sin_08. After the
 * callback and Utility.GetMemory it switches to the fade-out logo and steps back to sin_00. Other
 * code reaches it through the static Instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeController : MonoBehaviour
{
    static FadeController s_instance = null;

    public static FadeController Instance
    {
        get
        {
            return s_instance;
        }
    }

    Action m_finishHandler;

    UISprite m_spriteFadeSource;

    Transform m_transformFadeIn;
    Transform m_transformFadeOut;

    void Awake()
    {
        // The first instance to wake becomes Instance; later ones still set up their fields but
        // are not reachable through it.
        if (s_instance == null)
        {
            s_instance = this;
        }

        m_spriteFadeSource = Utility.GetComponent<UISprite>(transform, "FadeSource");
        Utility.SetVisible(m_spriteFadeSource, false);

        m_transformFadeIn = Utility.GetComponent<Transform>(transform, "advance_01");
        m_transformFadeOut = Utility.GetComponent<Transform>(transform, "advance_02");
    }

    public void StartFadeInOut(Action finishHandler)
    {
        // A second call before the first finishes replaces the stored callback.
        m_finishHandler = finishHandler;

        StartCoroutine(FadeInOut());
    }

    IEnumerator FadeInOut()
    {
        //In
        Utility.SetVisible(m_spriteFadeSource, true);

        Utility.SetVisible(m_transformFadeIn, true);
        SetEffect(m_transformFadeIn);

        Utility.SetVisible(m_transformFadeOut, false);
        // Nine frames at 0.05 s take 0.45 s, so the callback runs about 0.55 s in and the whole
        // transition lasts about 1.1 s.
        for (int i = 0; i < 9; ++i)
        {
            m_spriteFadeSource.spriteName = string.Format("sin_0{0}", i);
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.1f);
        OnFadeOutFinished();
        Utility.GetMemory();
        yield return new WaitForSeconds(0.1f);

        //Out
        Utility.SetVisible(m_transformFadeIn, false);

        Utility.SetVisible(m_transformFadeOut, true);
        SetEffect(m_transformFadeOut);

        for (int i = 8; i >= 0; --i)
        {
            m_spriteFadeSource.spriteName = string.Format("sin_0{0}", i);
            yield return new WaitForSeconds(0.05f);
        }

        //End
        Utility.SetVisible(m_transformFadeIn, false);
        Utility.SetVisible(m_transformFadeOut, false);
        Utility.SetVisible(m_spriteFadeSource, false);
    }

    void OnFadeOutFinished()
    {
        if (m_finishHandler != null)
        {
            m_finishHandler();
        }
    }

    private void SetEffect(Transform transformFadeLogo)
    {
        for (int i = 0; i < transformFadeLogo.childCount; ++i)
        {
            Transform transformEffect = transformFadeLogo.GetChild(i);

            Utility.UITweenAlpha(transformEffect);
            Utility.UITweenScale(transformEffect);
        }
    }
}
