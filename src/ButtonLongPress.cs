/*
 * Swaps an Image between normal and pressed sprites and separates a click from a long press.
 * Pointer down schedules OnLongPress after holdTime, and pointer up cancels it. If the long press
 * never ran, release fires onClick; if it did, release fires onUpPress only while isEnter is
 * false. Enter and exit change the sprite and isEnter only when their event has persistent
 * Inspector listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonLongPress : MonoBehaviour, IPointerEnterHandler,
	 IPointerClickHandler, IPointerDownHandler,  IPointerUpHandler, IPointerExitHandler
{

	[SerializeField]
	[Tooltip("How long must pointer be down on this object to trigger a long press")]
	private float holdTime = 0.02f;

	[Tooltip("点击事件")]
	public UnityEvent onClick = new UnityEvent();

	[Tooltip("长按事件")]
	public UnityEvent onLongPress = new UnityEvent();

	[Tooltip("抬起事件")]
	public UnityEvent onUpPress = new UnityEvent();

	[Tooltip("进入事件")]
	public UnityEvent onEnterEvent = new UnityEvent();

	[Tooltip("出去事件")]
	public UnityEvent onExitEvent = new UnityEvent();

	/// <summary>
	/// Only OnLongPress sets this to true, and OnPointerUp reads it to choose which event fires.
	/// </summary>
	private bool held = false;
	private bool isEnter;

	public Sprite mNormalSprite;
	public Sprite mPressedSprite;

	private Image mButtonImage;
	public void Start()
	{
		mButtonImage = gameObject.GetComponent<Image>();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		mButtonImage.sprite = mPressedSprite;
		held = false;
		Invoke("OnLongPress", holdTime);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Cancelling first means a release before holdTime leaves held false, so that release
		// counts as a click.
		CancelInvoke("OnLongPress"); 
		mButtonImage.sprite = mNormalSprite;

		
		if (held) 
		{
			if (!isEnter)
			{
				onUpPress?.Invoke();
			}
		} 
		else 
		{
			onClick?.Invoke();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (onExitEvent.GetPersistentEventCount() <= 0)
		{
			return;
		}
		mButtonImage.sprite = mNormalSprite;
		isEnter = false;
		onExitEvent?.Invoke();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (onEnterEvent.GetPersistentEventCount() <= 0)
		{
			return;
		}
		mButtonImage.sprite = mPressedSprite;
		isEnter = true;
		onEnterEvent?.Invoke();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	private void OnLongPress()
	{
		mButtonImage.sprite = mPressedSprite;
		held = true;
		onLongPress?.Invoke();
	}

	public void SetHoldTime(float delayTime)
	{
		holdTime = delayTime;
	}
}
