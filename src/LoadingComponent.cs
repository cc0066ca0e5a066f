/*
 * Loading screen reached through a static Instance. It shows the app version, a tip and a progress
 * bar, and Hide resets the progress to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingComponent : MonoBehaviour {

	public ProgressBarComponent mProgress;
	public Text mTipText;
	public Text mVersionText;

	public GameObject mRootNode;

	public static LoadingComponent Instance;
	void Awake()
	{
		Instance = this;
	}
	private float mCurProgress = 0;
	// Use this for initialization
	void Start () {
		mVersionText.text = Application.version;
	}
	

	public void SetTip(string text)
	{
		mTipText.text = text;
	}

	public void SetProgress(float progress)
	{
		// AddProgress adds to the value stored here, not to the value read back from the bar.
		mCurProgress = Utils.CompareNumber(0, 1, progress);
		mProgress.SetProgress(mCurProgress);
	}

	public void AddProgress(float addProgress)
	{
		SetProgress(mCurProgress + addProgress);
	}

	public void Show(bool showLoading = false)
	{
		mRootNode.SetActive(true);
	}

	public void Hide()
	{
		mRootNode.SetActive(false);
		SetProgress(0);
	}
}
