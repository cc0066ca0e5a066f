/*
 * Lists the player's owned furnishings as scrolling items and keeps the gold label current. Start
 * subscribes to gold-update messages and builds one item per furnishing. Each item reports a
 * selection back through UpdateSelectItem, which forwards the id to every item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FurnishingDialog : BaseDialog, IMessageHandler
{

	public GameObject mFurnishingItem;
	public Transform mScrollRoot;

	public Text mGold;

	List<FurnishingItemCtrl> mFurnishingItems = new List<FurnishingItemCtrl>();

	void Start()
	{
		MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD, this);
		UpdateGold();

		foreach (var item in UserModel.Instance.mFurnishings)
		{
			// Skips entries whose stored level is zero or less, and those whose level-1 data is
			// missing or has Type 0. The stored value is passed to the item as its level.
			if (item.Value <= 0) continue;
			var data = StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(item.Key, 1);
			if (data == null || data.Type == 0) continue;

			GameObject newItem = GameObject.Instantiate(mFurnishingItem);
			newItem.transform.SetParent(mScrollRoot);
			newItem.transform.localScale = Vector3.one;
			FurnishingItemCtrl ctrl = newItem.GetComponent<FurnishingItemCtrl>();
			ctrl.InitItem(item.Key, item.Value, UpdateSelectItem);
			mFurnishingItems.Add(ctrl);
		}
	}

	void Update()
	{
		
	}


	void OnDestroy()
	{
		// Drops every subscription this dialog registered in Start.
		MessageManager.GetInstance().RemoveListenerAll(this);
	}


	public void MessageCallbackHandler(string route, object msg)
	{
		if (route == Constant.MSG_UPDATE_GOLD)
		{
			UpdateGold();
		}
	}

	void UpdateGold()
	{
		mGold.text = UserModel.Instance.mGold.ToString();
	}

	void UpdateSelectItem(string id)
	{
		foreach (var item in mFurnishingItems)
		{
			item.ShowSelect(id);
		}
	}

	public void ButtonClick(string parameter)
	{
		if (parameter == "close")
		{
			DialogManager.Instance.DestroyDialog(this, false);
		}
	}



}
