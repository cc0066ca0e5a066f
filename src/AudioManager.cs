/*
 * Plays one background track on a shared AudioSource and plays sound effects as short-lived child
 * objects. The two on/off switches are read from PlayerPrefs when the component starts. Clips are
 * loaded by path through ResourceManager.Instance.LoadResource. Each effect sits on a child named
 * "Sound_" plus the clip name, and that name is how duplicates are detected and how StopSound
 * finds a playing effect. The component registers itself as the static instance on Awake and
 * survives scene loads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private bool _BGMEnable = true;
    /// <summary>
    /// Turning music off sets pitch to 0 instead of stopping, so the source keeps its clip and play
    /// state and carries on once pitch is back at 1. The setter needs mBgmAudioSource assigned and
    /// does not write the value to PlayerPrefs.
    /// </summary>
    public bool mBgmEnable { get=> _BGMEnable; set {
            _BGMEnable = value;
            mBgmAudioSource.pitch =value?1:0;
        } }
    public bool mSoundEnable = true;
    public AudioSource mBgmAudioSource;

    private Dictionary<string, AudioClip> soundClipDictionary;
    public static AudioManager Instance = null;


    void Awake()
    {
        // The latest Awake wins: a second AudioManager replaces the static reference while the
        // first stays alive through DontDestroyOnLoad.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Init();
    }
    /// <summary>
    /// 音频管理器初始化
    /// </summary>
    public bool Init()
    {
        // Settings are stored as the strings "True" or "False" and default to on; Boolean.Parse
        // throws FormatException for any other saved text.
        mBgmEnable = Boolean.Parse(PlayerPrefs.GetString(Constant.KEY_GAME_BGM, "True"));
        mSoundEnable = Boolean.Parse(PlayerPrefs.GetString(Constant.KEY_GAME_SOUND, "True"));
        return true;
    }
    /// <summary>
    /// 音频管理器反初始化
    /// </summary>
    public void Deinit()
    {

    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBgMusic(string audioPath,bool loop=true,float volume=0.5f)
    {
        if (string.IsNullOrEmpty(audioPath))
        {
            return;
        }
        // Stopping before the load means a missing clip leaves no music playing, rather than the
        // previous track.
        StopBgMusic();
        AudioClip audioClip = ResourceManager.Instance.LoadResource<AudioClip>(audioPath);
        if (audioClip == null)
        {
            Debug.LogWarning("Clip not found:" + audioPath);
            return;
        }
        mBgmAudioSource.clip =audioClip;
        mBgmAudioSource.volume = volume;
        if (!mBgmEnable)
        {
            mBgmAudioSource.pitch = 0;
        }
        mBgmAudioSource.loop = loop;
        mBgmAudioSource.Play();
    }



    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBgMusic()
    {
        mBgmAudioSource.Stop();
    }

    /// <summary>
    /// 暂停音乐
    /// </summary>
    public void PauseMusic()
    {
        mBgmAudioSource.Pause();
    }
    /// <summary>
    /// 继续播放音频
    /// </summary>
    public void ResumePause()
    {
        mBgmAudioSource.UnPause();
    }


    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySound(AudioClip audioClip)
    {
        // Plays at full volume regardless of mSoundEnable and without the duplicate check done by
        // the path overload.
        GameObject tempsoundObj = new GameObject("Sound_" + audioClip.name)
        {
            transform = { position = this.transform.position }
        };
        tempsoundObj.transform.SetParent(this.transform);
        AudioSource audioSource = tempsoundObj.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.Play();
        // The child is removed once the clip length has passed; a null clip throws on
        // audioClip.name before any object is created.
        GameObject.Destroy(tempsoundObj, audioClip.length);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySound(string audioPath, bool isDuplicate = true, float volume =1)
    {
        if (!mSoundEnable)
        {
            return;
        }
        if (string.IsNullOrEmpty(audioPath))
        {
            return;
        }
        AudioClip audioClip = ResourceManager.Instance.LoadResource<AudioClip>(audioPath);
        if (audioClip == null)
        {
            Debug.LogWarning("Clip not found:" + audioPath);
            return;
        }
        string soundGameObjectName = "Sound_" + audioClip.name;
        // With isDuplicate false, a sound whose child is still alive is skipped, e.g. two clicks
        // 0.1 s apart on a 0.5 s clip play only once.
        bool isHas = HasDuplicateSound(soundGameObjectName);
        if (isHas && !isDuplicate)
        {
            return;
        }
        GameObject tempsoundObj = new GameObject(soundGameObjectName)
        {
            transform = { position = this.transform.position }
        };
        tempsoundObj.transform.SetParent(this.transform);
        AudioSource audioSource = tempsoundObj.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.Play();
        GameObject.Destroy(tempsoundObj, audioClip.length);
    }
    /// <summary>
    /// 停止播放音效
    /// </summary>
    public void StopSound(string audioPath)
    {
        if (string.IsNullOrEmpty(audioPath))
        {
            return;
        }
        AudioClip audioClip = ResourceManager.Instance.LoadResource<AudioClip>(audioPath);
        if (audioClip == null)
        {
            return;
        }
        // transform.Find returns only the first direct child with this name, so when copies
        // overlap only one of them is stopped.
        Transform tempTransform = transform.Find("Sound_" + audioClip.name);
        if (tempTransform == null)
        {
            return;
        }
        tempTransform.GetComponent<AudioSource>().Stop();
        GameObject.Destroy(tempTransform.gameObject);
    }

    /// <summary>
    /// 播放默认的按钮点击音效
    /// </summary>
    public void PlayDefaultClickSound()
    {
       string audioPath = "Sound/defaultButton";
       PlaySound(audioPath,true);
    }
    
    /// <summary>
    /// 停止所有播放音效
    /// </summary>
    public void StopAllSound()
    {

    }

    /// <summary>
    /// Scans direct children only, comparing the whole object name.
    /// </summary>
    public bool HasDuplicateSound(string soundName)
    {
        foreach (Transform item in this.transform)
        {
            if (item.gameObject.name == soundName)
            {
                return true;
            }
        }
        return false;
    }
}
