/*
 * Awake stores each instance in Instance, so the last one to wake is the one reachable there, and
 * that object survives scene loads. DoFadeOut makes the mask opaque black and fades it out over
 * mFadeTime, and does nothing if no mask is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景过渡：遮罩图片淡出
/// </summary>
public class TransitionScene : MonoBehaviour
{
    public static TransitionScene Instance;

    /// <summary>
    /// 全屏遮罩，可不设置
    /// </summary>
    public Image mMask;
    public float mFadeTime = 0.5f;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void DoFadeOut()
    {
        if (mMask == null)
        {
            return;
        }
        mMask.color = new Color(0, 0, 0, 1);
        mMask.DOFade(0, mFadeTime);
    }
}
