/*
 * Single modal dialog behind a static instance. AddPopDialog fills the texts, starts a scale-up
 * animation and stores the callbacks. ButtonEvent receives "ok" or "cancel", plays a click sound,
 * hides the dialog and runs the matching callback. An empty button label falls back to the text
 * captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Collections;
using System;

public class PopComponent : MonoBehaviour
{
    public GameObject rootNode;

    public Transform Animation_eject;

    public GameObject cancelBtn;

    public Text content;
    public Text tittle;
    public Text textOk;
    public Text textCancel;

    private Action cbOK;
    private Action cbCancel;
    private string mDefaultOkText;
    private string mDefaultCancelText;

    private static PopComponent gManager;

    public static PopComponent GetInstance()
    {
        return gManager;
    }
    // Use this for initialization
    void Awake()
    {
        gManager = this;
    }
    void Start()
    {
        mDefaultOkText = textOk.text;
        mDefaultCancelText = textCancel.text;
    }

    public void AddPopDialog(string content, Action cbOK, Action cbCancel, string okText = "", string cancelText = "")
    {
        StartCoroutine(ShowUIAnimation());
        rootNode.SetActive(true);
        this.content.text = content;
        textOk.text = string.IsNullOrEmpty(okText) ? mDefaultOkText : okText;
        textCancel.text = string.IsNullOrEmpty(cancelText) ? mDefaultCancelText : cancelText;

        // When only a cancel callback is given, it moves to the OK button, so a one-button dialog
        // still runs it. The cancel button appears only if a cancel callback is left after this.
        if (cbOK == null && cbCancel != null)
        {
            this.cbOK = cbCancel;
            this.cbCancel = cbOK;
        }
        else
        {
            this.cbOK = cbOK;
            this.cbCancel = cbCancel;
        }
        cancelBtn.SetActive(this.cbCancel != null);
    }

    /// <summary>
    /// 初始化页面的时候绽放动画
    /// </summary>
    IEnumerator ShowUIAnimation()
    {
        if (Animation_eject == null)
        {
            yield break;
        }
        Animation_eject.localScale = new Vector3(0f, 0f, 1f);
        float changScale = 0f;
        // The scale grows by 0.1 about every 0.01 seconds, so it reaches full size in about ten
        // steps.
        while (Animation_eject.localScale.x < 1f)
        {
            yield return new WaitForSeconds(0.01f);
            changScale += 0.1f;
            Animation_eject.localScale = new Vector3(changScale, changScale, 1f);
        }
    }

    public void ButtonEvent(string content)
    {
        AudioManager.Instance.PlayDefaultClickSound();
        if (content == "ok")
        {
            rootNode.SetActive(false);
            cbOK?.Invoke();
        }
        else if (content == "cancel")
        {
            rootNode.SetActive(false);
            cbCancel?.Invoke();
        }
    }
}
