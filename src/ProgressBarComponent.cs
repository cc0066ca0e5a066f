/*
 * Shows progress as a bar width, progressBarWidth times progress, and optionally as percent text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarComponent : MonoBehaviour
{
    public Image progressBar;
    public float progressBarWidth;

    public Text percentText;

    // Use this for initialization
    void Start () {
		
	}

    public void SetProgress(float progress)
    {
        progressBar.rectTransform.sizeDelta = new Vector2(progressBarWidth * progress, progressBar.rectTransform.sizeDelta.y);
        if (percentText != null)
        {
            // 0.456 gives 456 / 10 = 45 in integer division, so the percent is truncated.
            percentText.text = ((int) (progress * 1000)) / 10 + "%";
        }
    }
}
