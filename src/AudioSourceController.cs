using UnityEngine;
using System.Collections.Generic;

using OBRERIX.CW.UI;
using OBRERIX.CW;

public class AudioSourceController : MonoBehaviour
{
    /// <summary>
    /// Built with new rather than AddComponent, so this object has no GameObject and only its plain
    /// C# members work.
    /// </summary>
    private static readonly AudioSourceController instance = new AudioSourceController();

    /// <summary>
    /// Sources added here follow the music volume in ChangeSetting.
    /// </summary>
    private System.Collections.Generic.List<AudioSource> m_LoopAudioSourceList = new System.Collections.Generic.List<AudioSource>();

    public static AudioSourceController Singleton
    {
        get { return instance; }
    }

    /// <summary>
    /// 清除Loop特效
    /// </summary>
    public void ClearLoopAudioSource()
    {
        for(int i=0; i< m_LoopAudioSourceList.Count; i++)
        {
            // Unhooks the clips but does not stop or destroy the sources.
            m_LoopAudioSourceList[i].clip = null;
        }
        m_LoopAudioSourceList.Clear();
    }

    /// <summary>
    /// 加入一個AudioSource
    /// </summary>
    /// <param name="goAudioSource">AudioSource</param>
    public void AddAudioSource(AudioSource goAudioSource)
    {
        m_LoopAudioSourceList.Add(goAudioSource);
    }

    /// <summary>
    /// 撥放背景音樂
    /// </summary>
    /// <param name="strSourceName">音樂名稱</param>
    public void PlayBgm(string strSourceName)
    {
        // 先取得主鏡頭上的聲音元件
        AudioSource goAudioSource = Camera.main.GetComponent<AudioSource>();

        // 音樂
        AudioClip clip;

        // 實例化載入bundle
        clip = Game.g_BgnBundle.LoadAsset(strSourceName) as AudioClip;

        // 給音樂 
        goAudioSource.clip = clip;

        // 設定音樂音量
        goAudioSource.volume = PlayerPrefs.GetFloat("music", 0.6f);

        // 撥放
        goAudioSource.Play();
    }

    /// <summary>
    /// 撥放UI音效
    /// </summary>
    /// <param name="goAudioSource">AudioSource</param>
    /// <param name="strSourceName">音樂名稱</param>
    public void PlayUISource(AudioSource goAudioSource, string strSourceName)
    {
        // Text after a carriage return is cut off so the name matches the asset.
        int iIndex = strSourceName.IndexOf("\r");
        if (iIndex > -1)
        {
            strSourceName = strSourceName.Substring(0, iIndex);
        }

        // 音樂
        AudioClip clip;

        // 實例化載入bundle
        clip = Game.g_AudioUIBundle.LoadAsset(strSourceName) as AudioClip;

        // 給音樂 
        goAudioSource.clip = clip;

        // 設定音樂音量
        goAudioSource.volume = PlayerPrefs.GetFloat("SoundEffect", 1.0f);

        // Set to 0 so the UI sound plays at full volume no matter where the source is placed.
        goAudioSource.spatialBlend = 0.0f;

        // 撥放
        goAudioSource.Play();
    }

    /// <summary>
    /// 撥放UI音效
    /// </summary>
    /// <param name="strSourceName">音樂名稱</param>
    public void PlayUISource(string strSourceName)
    {
        int iIndex = strSourceName.IndexOf("\r");
        if (iIndex > -1)
        {
            strSourceName = strSourceName.Substring(0, iIndex);
        }

        // 音樂
        AudioClip clip;

        // 實例化載入bundle
        clip = Game.g_AudioUIBundle.LoadAsset(strSourceName) as AudioClip;

        // Unlike the other overload, a missing clip is logged and nothing plays.
        if (clip == null)
            Debug.LogError("沒有抓到音樂 " + strSourceName);
        else
            // 使用NGUI的PlaySound播放
            NGUITools.PlaySound(clip, PlayerPrefs.GetFloat("SoundEffect", 1.0f));
    }

    /// <summary>
    /// 撥放角色語音
    /// </summary>
    /// <param name="goAudioSource">AudioSource</param>
    /// <param name="strSourceName">語音名稱</param>
    public void PlayCharacterVoide(AudioSource goAudioSource, string strSourceName)
    {
        PlaySourceClip(goAudioSource, LoadClip(Game.g_CharacterVoideBundle, strSourceName));
    }

    /// <summary>
    /// 撥放角色語音，沒有AudioSource時用NGUI的PlaySound
    /// </summary>
    /// <param name="strSourceName">語音名稱</param>
    public void PlayCharacterVoide(string strSourceName)
    {
        AudioClip clip = LoadClip(Game.g_CharacterVoideBundle, strSourceName);

        // As in PlayUISource, a missing clip is logged and nothing plays.
        if (clip == null)
            Debug.LogError("沒有抓到音樂 " + strSourceName);
        else
            NGUITools.PlaySound(clip, PlayerPrefs.GetFloat("SoundEffect", 1.0f));
    }

    /// <summary>
    /// 撥放特效音效，音效與特效同名
    /// </summary>
    /// <param name="strSourceName">特效名稱</param>
    public void PlayEffectSource(string strSourceName)
    {
        AudioClip clip = LoadClip(Game.g_AudioEffectBundle, strSourceName);

        // Not every effect has a sound of its name, so a missing clip plays nothing and is not
        // logged.
        if (clip != null)
            NGUITools.PlaySound(clip, PlayerPrefs.GetFloat("SoundEffect", 1.0f));
    }

    /// <summary>
    /// 撥放對話語音
    /// </summary>
    /// <param name="goAudioSource">AudioSource</param>
    /// <param name="strSourceName">語音名稱</param>
    public void PlayAudioSource(AudioSource goAudioSource, string strSourceName)
    {
        PlaySourceClip(goAudioSource, LoadClip(Game.g_AudioBundle, strSourceName));
    }

    /// <summary>
    /// Cuts the name at a carriage return, as PlayUISource does, and loads the clip from the
    /// bundle; null when the bundle has no such clip.
    /// </summary>
    private AudioClip LoadClip(AssetBundle bundle, string strSourceName)
    {
        int iIndex = strSourceName.IndexOf("\r");
        if (iIndex > -1)
        {
            strSourceName = strSourceName.Substring(0, iIndex);
        }

        return bundle.LoadAsset(strSourceName) as AudioClip;
    }

    /// <summary>
    /// Plays the clip on the source at the effect volume; like PlayUISource, a null clip leaves
    /// the source silent.
    /// </summary>
    private void PlaySourceClip(AudioSource goAudioSource, AudioClip clip)
    {
        goAudioSource.clip = clip;
        goAudioSource.volume = PlayerPrefs.GetFloat("SoundEffect", 1.0f);
        goAudioSource.Play();
    }

    /// <summary>
    /// 改變音量之後跟著改變
    /// </summary>
    public void ChangeSetting()
    {
        for(int i=0; i< m_LoopAudioSourceList.Count; i++)
        {
            // The same "music" volume and 0.6 default as PlayBgm, so loops and music stay level.
            m_LoopAudioSourceList[i].volume = PlayerPrefs.GetFloat("music", 0.6f);
        }

        AudioSource goAudioSource = Camera.main.GetComponent<AudioSource>();
        goAudioSource.volume = PlayerPrefs.GetFloat("music", 0.6f);
    }
}
