/*
 * Busy spinner behind a static instance. Adding it activates rootNode and then, either at once or
 * after a delay, shows the cricle's parent and spins it with a looping DOTween rotation. Removing
 * it cancels any pending Show, kills the tween and hides both.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingCricleComponent : MonoBehaviour {

	public GameObject cricle;

	public GameObject rootNode;

	private static LoadingCricleComponent gManager;

	public static LoadingCricleComponent GetInstance()
	{
		return gManager;
	}

	// Use this for initialization
	void Awake()
	{
		gManager = this;
	}
	
	public void AddLoadingCricle(float delay = 0)
	{

		// An active rootNode means a spinner is already requested, so repeat calls keep the first
		// delay.
		if (rootNode.activeSelf)
		{
			return;
		}
		rootNode.SetActive(true);

		if (delay <= 0)
		{
			Show();
			return;
		}

		Invoke("Show", delay);
	}

	public void RemoveLoadingCricle()
	{
		if (!rootNode.activeSelf)
		{
			return;
		}

		Hide();

		rootNode.SetActive(false);
	}

	private void Show()
	{
		cricle.transform.parent.gameObject.SetActive(true);
		cricle.transform.DOLocalRotate ((new Vector3 (0, 0, 180)), 1.0f, RotateMode.Fast).SetLoops (100, LoopType.Incremental);
	}

	private void Hide()
	{
		CancelInvoke("Show");

		cricle.transform.DOKill (true);
		cricle.transform.parent.gameObject.SetActive(false);
	}
}
