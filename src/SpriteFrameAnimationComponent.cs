/*
 * Frame animator for a SpriteRenderer. Awake can start defaultName, Play activates the GameObject
 * and selects a named sprite set, and Update steps frames every intervalTime / timeSclae seconds,
 * wrapping when loop is set. Unlike FrameAnimationComponent, a non-looping run stops without first
 * showing its last frame. PlayFrame and SetFrame let callers place a frame directly.
 */
using UnityEngine;
using System;

[AddComponentMenu("Custom/FrameAnimation (UI)")]
[RequireComponent(typeof(SpriteRenderer))]
[DisallowMultipleComponent()]
public class SpriteFrameAnimationComponent : MonoBehaviour
{
    public float timeSclae = 1f;
    public AnimationInfo[] animations;
    public bool autoPlay = true;
    public bool loop = true;
    public bool autoDestroy = false;
    public string defaultName;

    [Serializable]
    public class AnimationInfo
    {
        public string name;
        public Sprite[] sprites;

    }

    private SpriteRenderer frameSprite;
    void Awake()
    {
        frameSprite = GetComponent<SpriteRenderer>();

        if (!string.IsNullOrEmpty(defaultName))
        {
            if (GetAnimation(defaultName) == null)
            {
                Debug.LogWarning("FrameAnimationComponent dault animtion not find");
                return;
            }
            isPlaying = true;
            Play(defaultName, loop);
            PlayFrame(0);
        }
    }

    void Start()
    {

    }


    float intervalTime = 0.1f;
    float curTime = 0f;
    void Update()
    {
        if (isPlaying)
        {
            if (curSprites.Length <= 1)
            {
                return;
            }
            curTime += Time.deltaTime;
            float timeTogo = intervalTime / timeSclae;
            while (curTime >= timeTogo)
            {
                curTime -= timeTogo;
                curIndex += 1;
                if (curIndex >= curSprites.Length)
                {
                    // For a 4-frame run, the step after frame 3 makes curIndex 4, which wraps to
                    // 0. A non-looping run stops here, and frame 3 stays drawn.
                    curIndex %= curSprites.Length;
                    if (!loop)
                    {
                        Stop();
                        return;
                    }
                }
                PlayFrame(curIndex);
            }
        }
    }
    private bool isPlaying = false;
    private int curIndex = 0;
    private Sprite[] curSprites;

    AnimationInfo GetAnimation(string name)
    {
        for (int i = 0; i < animations.Length; i++)
        {
            if (name == animations[i].name)
            {
                return animations[i];
            }
        }
        return null;
    }

    public void SetEffectScale(Vector3 scale)
    {
        frameSprite.transform.localScale = scale;
    }

    public void Play(string animationName, bool loop = true)
    {
        // curIndex resets even for an unknown name, while the previous sprite set and play state
        // stay as they were.
        curIndex = 0;
        AnimationInfo info = GetAnimation(animationName);
        if (info == null)
        {
            Debug.LogError("animation not find");
            return;
        }

        gameObject.SetActive(true);
        curSprites = info.sprites;
        this.loop = loop;
        isPlaying = true;
    }

    public void PlayFrame(int index)
    {
        if (curSprites == null)
        {
            return;
        }
        if (index >= curSprites.Length)
        {
            Debug.LogWarning("帧数超过最大帧数");
            return;
        }
        curIndex = index;
        frameSprite.sprite = curSprites[index];
    }

    public void Stop()
    {
        isPlaying = false;
        // With curSprites cleared, PlayFrame does nothing until Play runs again.
        curSprites = null;
        if (autoDestroy)
        {
            Destroy(gameObject);
        }
    }

    public void SetFrame(string animationName, int index)
    {
        // Reads the sprite straight from the named animation without changing curSprites, curIndex
        // or the play state.
        AnimationInfo info = GetAnimation(animationName);
        frameSprite.sprite = info.sprites[index];
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }
}
