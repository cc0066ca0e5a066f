/*
 * Shows one weapon skill and lets the player upgrade it. Start reads the weapon and skill from
 * dialog parameters, fills in the static text and builds one description row per entry in the
 * skill table. It then calls InitSkillInfo, which reads the current level, shows next-level costs
 * and tints the rows. StudySkill checks and pays those costs, raises the level and reruns
 * InitSkillInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillDialog : BaseDialog, IMessageHandler
{
    public Image mSkillIcon;
    public Text mSkillName;
    public Text mSkillDes;
    public Text mSkillAnger;
    public Text mSkillCD;
    public Text mSkillLevel;

    public GameObject mUpgradeRoot;
    public Text mCostSkillBook;
    public Text mCostGold;
    public Text mAllSkillBooks;
    public Transform mScrollRoot;

    public GameObject mSkillItem;

    SydaVan.WeaponDataObject mWeaponData;
    SydaVan.SkillDataObject mSkillData;

    long costSkillBookCountValue = 0;
    long costGoldValue = 0;
    // Start is called before the first frame update
    void Start()
    {
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_SKILL_BOOK_COUNT, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD, this);

        mWeaponData = (SydaVan.WeaponDataObject)GetParameter("WeaponData");
        // The key is read as "SkillDate", so the caller must pass it under that exact spelling.
        mSkillData = (SydaVan.SkillDataObject)GetParameter("SkillDate");

        mSkillName.text = mSkillData.Name;
        mSkillDes.text = mSkillData.Description;
        mSkillAnger.text = mSkillData.MP.ToString();
        mSkillCD.text = mSkillData.ColdTime.ToString();
        mSkillIcon.sprite = mSkillData.SkillIcon;
        mAllSkillBooks.text = UserModel.Instance.mSkillBookCount.ToString();

        string str = "Lv{0}:造成相当于攻击力{1}%的伤害";
        for(int i = 0; i < StaticDataInterface.Skills.GetCount(); ++i)
        {
            int level = i + 1;
            // The per-level percentage comes from the first skill parameter as (Value + Grow ×
            // (level − 1)) × 100, truncated by the int cast. For example, Value 1.5, Grow 0.25 and
            // level 3 give 200. The list needs at least one entry.
            int value = (int)((mSkillData.SkillParameterList[0].Value +
                mSkillData.SkillParameterList[0].Grow * (level - 1)) * 100f);
            GameObject item = GameObject.Instantiate(mSkillItem);
            item.transform.SetParent(mScrollRoot);
            // SetParent keeps world scale by default, so local scale is reset to the prefab's.
            item.transform.localScale = Vector3.one;
            SkillItemCtrl ctrl = item.GetComponent<SkillItemCtrl>();
            ctrl.InitItem(string.Format(str, level, value));
            mSkillItems.Add(ctrl);
        }

        InitSkillInfo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    List<SkillItemCtrl> mSkillItems = new List<SkillItemCtrl>();
    private void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
    }

    public void MessageCallbackHandler(string route, object msg)
    {
        if(route == Constant.MSG_UPDATE_SKILL_BOOK_COUNT)
        {
            mAllSkillBooks.text = UserModel.Instance.mSkillBookCount.ToString();
        }
        else if(route == Constant.MSG_UPDATE_GOLD)
        {

        }
    }

    void InitSkillInfo()
    {
        // Level 0 means the skill is not learned yet, so the level label is hidden.
        int level = UserModel.Instance.GetWeaponSkillLevel(mWeaponData.Id, mSkillData.Id);
        mSkillLevel.text = "Lv." + level;
        mSkillLevel.gameObject.SetActive(level > 0);

        Static_Skill_t nextSkillLevel = StaticDataInterface.Skills.GetSkillData(level + 1);
        // A null row for level + 1 means no further level exists, so the upgrade panel is hidden.
        // Otherwise its costs are cached for StudySkill.
        if(nextSkillLevel == null)
        {
            mUpgradeRoot.SetActive(false);
        }
        else
        {
            mUpgradeRoot.SetActive(true);
            costSkillBookCountValue = nextSkillLevel.CostSkillBooks;
            costGoldValue = nextSkillLevel.CostGold;
            mCostGold.text = costGoldValue.ToString();
            mCostSkillBook.text = costSkillBookCountValue.ToString();
        }

        for(int i = 0;i < mSkillItems.Count;i++)
        {
            int itemLevel = i + 1;
            // Rows up to the current level get sprite 0 and all higher rows get sprite 1. For
            // example, at level 2 the first two rows use sprite 0.
            if(level >= itemLevel)
            {
                mSkillItems[i].UpdateSkillBg(0);
            }
            else if(level == itemLevel + 1)
            {
                mSkillItems[i].UpdateSkillBg(1);
            }
            else
            {
                mSkillItems[i].UpdateSkillBg(1);
            }
        }
    }

    void StudySkill()
    {
        // The checks run in order: weapon owned, enough gold, enough skill books. The first
        // failure shows a tip and nothing is spent.
        if(!UserModel.Instance.mWeapons.ContainsKey(mWeaponData.Id))
        {
            DialogManager.Instance.AddTipDialog("请先解锁武器");
            return;
        }

        if(UserModel.Instance.mGold < costGoldValue)
        {
            DialogManager.Instance.AddTipDialog("铜币不足");
            return;
        }

        if(UserModel.Instance.mSkillBookCount < costSkillBookCountValue)
        {
            DialogManager.Instance.AddTipDialog("秘籍不足");
            return;
        }

        // The costs are the ones cached by the last InitSkillInfo call. After paying, the level is
        // read again, raised by one, and the display refreshed.
        UserModel.Instance.mGold -= costGoldValue;
        UserModel.Instance.mSkillBookCount -= costSkillBookCountValue;
        int level = UserModel.Instance.GetWeaponSkillLevel(mWeaponData.Id, mSkillData.Id);
        UserModel.Instance.UpgradeWeaponSkill(mWeaponData.Id, mSkillData.Id, level + 1);
        InitSkillInfo();
    }
    public void ButtonClick(string parameter)
    {
        if(parameter == "close")
        {
            DialogManager.Instance.DestroyDialog(this, false);
        }
        else if(parameter == "study")
        {
            StudySkill();
        }
    }
}
