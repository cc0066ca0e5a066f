/*
 * Holds monster-death effect and sound assets behind a static Instance that survives scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesLoad : MonoBehaviour {	
	public static ResourcesLoad Instance;

	// 怪物死亡特效
	public GameObject mDeadEffctPrefab;
	// 怪物死亡音效
	public AudioClip mDeadAudio;

	public void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
