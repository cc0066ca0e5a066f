/*
 * Shows one furnishing's name, icon, income per second, cost and level, and upgrades it on click.
 * InitItem fills the labels from the given level's data. ButtonClick spends gold, records the new
 * level, redraws the item, plays a floating effect and then calls the owner back with its id.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;


public class FurnishingItemCtrl : MonoBehaviour
{
    public Image mNameImage;
    public Text mLevel;
    public Image mIcon;
    public Text mAddValue;
    public Text mCostGold;
    public Image mEffect;

    public GameObject mLevelUpRoot;

    string mFurnishID;
    Action<string> mAction;

    void Start()
    {
        
    }


    void Update()
    {
        
    }


    public void InitItem(string furnishId, int level, Action<string> callBack)
    {
        ShowInfo(furnishId, level);
        mAction = callBack;
        // No data for level + 1 means the item is at its top level, so the upgrade controls are
        // hidden.
        Static_Furniture_t data = StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(furnishId, level + 1);
        if(data == null)
        {
            mLevelUpRoot.SetActive(false);
        }
    }

    void ShowInfo(string furnishId, int level)
    {
        mFurnishID = furnishId;
        var data = StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(furnishId, level);
        UnityHelper.UpdateSprite(Constant.res_furnish_path + data.NameRes, mNameImage);
        mNameImage.SetNativeSize();
        UnityHelper.UpdateSprite(Constant.res_furnish_path + data.Icon, mIcon);
        mIcon.SetNativeSize();
        mAddValue.text = data.AddGold + "/s";
        mCostGold.text = data.CostGold.ToString();
        mLevel.text = "Lv. " + level;
    }

    public void ShowSelect(string furnishID)
    {

    }


    public void ButtonClick()
    {
        // The target level is one above the level stored in the user model. If it has no data, or
        // gold is short, a tip is shown and nothing changes.
        int level = UserModel.Instance.mFurnishings[mFurnishID] + 1;
        Static_Furniture_t data = StaticDataInterface.Furnitures.GetFurnitureDatasByIDAndLevel(mFurnishID, level);
        if(data == null)
        {
            DialogManager.Instance.AddTipDialog("已达最大等级");
            return;
        }

        if(UserModel.Instance.mGold < data.CostGold)
        {
            DialogManager.Instance.AddTipDialog("金币不足");
            return;
        }

        UserModel.Instance.mGold -= data.CostGold;
        
        UserModel.Instance.UpdateFurnishings(mFurnishID, level);
        // Re-running InitItem redraws the labels at the new level and re-checks whether a further
        // upgrade exists.
        InitItem(mFurnishID, level, mAction);

        Image effectImage = Instantiate(mEffect);
        effectImage.transform.SetParent(mEffect.transform.parent);
        effectImage.transform.localScale = Vector3.one;
        effectImage.transform.localPosition = mEffect.transform.localPosition;
        effectImage.color = new Color(1, 1, 1, 1);

        // The clone rises 200 units over 0.5 s, fades over 0.5 s, and is destroyed about 1 s after
        // the click.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(effectImage.transform.DOLocalMoveY(200, 0.5f));
        mySequence.Append(effectImage.DOFade(0, 0.5f));
        mySequence.AppendCallback(() =>
        {
            Destroy(effectImage.gameObject);
        });

        mAction?.Invoke(mFurnishID);
    }
}
