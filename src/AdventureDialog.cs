/*
 * Lists one item per adventure and difficulty row of the static table under mScrollRoot, keeps one
 * selection that every item is told about, and on the OK button closes the dialog and enters the
 * selected adventure.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本：全部副本和难度，点击选择，确定后进入
/// </summary>
public class AdventureDialog : BaseDialog
{
    public GameObject mAdventureItem;
    public Transform mScrollRoot;

    List<AdventureItemCtrl> mAdventureItems = new List<AdventureItemCtrl>();
    /// <summary>
    /// Stays null until a row is selected, so with an empty table ButtonClick closes the dialog and
    /// enters nothing.
    /// </summary>
    string mSelectId;
    int mSelectLevel;

    void Start()
    {
        foreach (Static_Adventure_t data in StaticDataInterface.Adventure.GetAdventureDatas())
        {
            GameObject newItem = GameObject.Instantiate(mAdventureItem);
            newItem.transform.SetParent(mScrollRoot);
            newItem.transform.localScale = Vector3.one;
            AdventureItemCtrl ctrl = newItem.GetComponent<AdventureItemCtrl>();
            ctrl.InitItem(data.ID, data.DifficultLevel, UpdateSelectItem);
            mAdventureItems.Add(ctrl);
            // The first row becomes the default selection when the dialog opens.
            if (mSelectId == null)
            {
                UpdateSelectItem(data.ID, data.DifficultLevel);
            }
        }
    }

    void UpdateSelectItem(string id, int level)
    {
        mSelectId = id;
        mSelectLevel = level;
        foreach (var item in mAdventureItems)
        {
            item.ShowSelect(id, level);
        }
    }

    public void ButtonClick(string parameter)
    {
        // The dialog is destroyed on any button; only "ok" with a selection goes on to enter the
        // adventure.
        DialogManager.Instance.DestroyDialog(this, false);
        if (parameter == "ok" && mSelectId != null)
        {
            GameFunction.EnterAdventure(mSelectId, mSelectLevel);
        }
    }
}
