/*
 * Plays named sprite sequences on the required Image through overrideSprite. If defaultName is
 * set, Awake starts that animation on frame 0. Update then steps one frame for every intervalTime
 * / timeSclae seconds of accumulated time and wraps around when loop is set. When loop is not set,
 * it shows the last frame and calls Stop, which clears the sprite set and destroys the GameObject
 * if autoDestroy is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[AddComponentMenu("Custom/FrameAnimation (UI)")]
[RequireComponent(typeof(Image))]
[DisallowMultipleComponent()]
public class FrameAnimationComponent : MonoBehaviour {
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

	private Image frameImage;
	void Awake()
	{
		frameImage = GetComponent<Image>();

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
			// An animation with one frame never advances, so that frame stays on screen.
			if (curSprites.Length <= 1)
			{
				return;
			}
			curTime += Time.deltaTime;
			// With the 0.1 interval and timeSclae 2, each frame lasts 0.05s. A 0.12s frame delta
			// therefore advances two frames and carries 0.02s into the next Update.
			float timeTogo = intervalTime / timeSclae;
			while (curTime >= timeTogo)
			{
				curTime -= timeTogo;
				curIndex += 1;
				if (curIndex >= curSprites.Length)
				{
					curIndex %= curSprites.Length;
					if (!loop)
					{
						PlayFrame(curSprites.Length - 1);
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

	public void Play(string animationName, bool loop = true)
	{
		curIndex = 0;
		AnimationInfo info= GetAnimation(animationName);
		if (info == null)
		{
			Debug.LogError("animation not find");
			return;
		}
		curSprites = info.sprites;
		this.loop = loop;
		isPlaying = true;
	}

	void PlayFrame(int index)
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
		frameImage.overrideSprite = curSprites[index];
	}

	public void Stop()
	{
		isPlaying = false;
		curSprites = null;
		if (autoDestroy)
		{
			Destroy(gameObject);
		}
	}
	public void StopAndSetFrame(int index)
	{
		PlayFrame(index);
		Stop();
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}
}
