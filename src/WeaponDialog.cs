/*
 * Shows the weapons one at a time, starting on the equipped weapon, or on the first if none
 * matches. ButtonClick steps through the list and wraps at both ends, spends gold to unlock the
 * shown weapon, or equips it. UpdateWeapon then redraws the texts and icon and chooses which of
 * the unlock button, the wear button and the wearing marker is visible, based on the player's
 * current state.
 */
using System.Collections.Generic;
using SydaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器：逐个查看全部武器，未解锁的用金币解锁，已解锁的可以装备
/// </summary>
public class WeaponDialog : BaseDialog
{
    public Text mName;
    public Text mDescription;
    public Text mCostGold;
    public Image mIcon;
    public GameObject mUnlockButton;
    public GameObject mWearButton;
    public GameObject mWearingRoot;

    List<WeaponDataObject> mWeapons;
    int mIndex;

    void Start()
    {
        mWeapons = StaticDataInterface.WeaponInfo.GetAllData();
        // FindIndex gives -1 when the worn id matches no weapon, and Max turns that into 0.
        mIndex = Mathf.Max(0, mWeapons.FindIndex(w => w.Id == UserModel.Instance.mCurWearWeaponID));
        UpdateWeapon();
    }

    void UpdateWeapon()
    {
        if (mWeapons.Count == 0)
        {
            return;
        }
        WeaponDataObject weapon = mWeapons[mIndex];
        bool unlocked = UserModel.Instance.mWeapons.ContainsKey(weapon.Id);
        bool wearing = UserModel.Instance.mCurWearWeaponID == weapon.Id;
        mName.text = weapon.Name;
        mDescription.text = weapon.Description;
        mCostGold.text = weapon.Gold.ToString();
        mIcon.sprite = weapon.WeaponIcon;
        mUnlockButton.SetActive(!unlocked);
        mWearButton.SetActive(unlocked && !wearing);
        mWearingRoot.SetActive(wearing);
    }

    public void ButtonClick(string parameter)
    {
        if (parameter == "close")
        {
            DialogManager.Instance.DestroyDialog(this, false);
            return;
        }
        if (mWeapons.Count == 0)
        {
            return;
        }
        WeaponDataObject weapon = mWeapons[mIndex];
        // 按钮按解锁状态显示，未显示的按钮不起作用
        bool unlocked = UserModel.Instance.mWeapons.ContainsKey(weapon.Id);
        if (parameter == "next" || parameter == "prev")
        {
            // Adding Count - 1 steps back without a negative remainder: with 5 weapons, index 0
            // goes to (0 + 4) % 5 = 4.
            mIndex = (mIndex + (parameter == "next" ? 1 : mWeapons.Count - 1)) % mWeapons.Count;
        }
        else if (parameter == "unlock" && !unlocked)
        {
            // With too little gold the tip is shown and the method returns before the redraw, so
            // the view stays as it was.
            if (UserModel.Instance.mGold < weapon.Gold)
            {
                DialogManager.Instance.AddTipDialog("铜币不足");
                return;
            }
            UserModel.Instance.mGold -= weapon.Gold;
            UserModel.Instance.UnlockNewWeapon(weapon.Id);
        }
        else if (parameter == "wear" && unlocked)
        {
            UserModel.Instance.WearWeapon(weapon.Id);
        }
        UpdateWeapon();
    }
}
