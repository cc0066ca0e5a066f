/*
 * Player info panel. Start caches the level-up row for the current level and the worn weapon's
 * data, then fills the weapon and skill slots, the level and experience section, and the summed
 * attributes. Weapon and skill-level messages redraw the weapon section, which reads the worn
 * weapon from UserModel on each call. The attribute totals and the skill buttons use mWeaponData,
 * cached in Start and again on each weapon message, which also redraws the totals. Upgrading
 * checks experience, gold and diamonds, deducts gold and diamonds, raises the level, reloads the
 * row and redraws the level and attribute sections.
 */
using System;
using System.Collections.Generic;
using SydaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息
/// </summary>
public class PlayerInfoDialog : BaseDialog, IMessageHandler
{
    [Header("技能面板")]
    public Text mHpValue;                       // 血量
    public Text mAttackValue;                   // 攻击力
    public Text mAttackSpeedValue;              // 攻速
    public Text mMoveSpeedVale;                 // 移动速度
    public Text mCritRateValue;                 // 暴击率
    public Text mCriteDamageValue;              // 暴击伤害
    public Text mAngerValue;                    // 怒气值
    public Text mRecoverAngerValue;             // 怒气恢复
    
    [Header("武器")]
    public Text mWeaponName;
    public Image mWeaponIcon;

    public Text[] mSkillNames;
    public Image[] mSkillIcons;
    public Text[] mSkillLevels;
    
    [Header("玩家")]
    public Text mLevel;
    public Text mExpValue;
    public Image mExpProgress;
    public Text mUpgradeCostGold;
    public Text mUpgradeCostDiamond;

    private string mWeaponID;
    private WeaponDataObject mWeaponData;
    /// <summary>
    /// Static row for the current level. It supplies the upgrade costs and the base attributes, and
    /// UpgradeLevel reloads it after each level-up.
    /// </summary>
    private Static_UserPlayer_t mPlayerUpGrade_t;
    
    void Start()
    {
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_WEAPON,this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_SKILL_LEVEL,this);
        // 初始化数据
        mPlayerUpGrade_t = StaticDataInterface.UserPlayer.GetPlayerDataByLevel(UserModel.Instance.mCurLevel);
        mWeaponID = UserModel.Instance.mCurWearWeaponID;
        mWeaponData = StaticDataInterface.WeaponInfo.GetData(mWeaponID);
        
        InitWeapon();
        InitRoleInfo();
        InitRoleAttributeInfo();
    }
    
    void Update()
    {
        ;
    }

    private void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
    }

    public void MessageCallbackHandler(string route, object msg)
    {
        if (route == Constant.MSG_UPDATE_WEAPON)
        {
            mWeaponID = UserModel.Instance.mCurWearWeaponID;
            mWeaponData = StaticDataInterface.WeaponInfo.GetData(mWeaponID);
            InitWeapon();
            InitRoleAttributeInfo();
        }
        else if(route == Constant.MSG_UPDATE_SKILL_LEVEL)
        {
            InitWeapon();
        }
    }

    // 初始化角色信息
    private void InitRoleInfo()
    {
        mLevel.text = "Lv." + UserModel.Instance.mCurLevel;
        int curExp = UserModel.Instance.mCurExp;
        mExpValue.text = curExp + "/" + mPlayerUpGrade_t.CostExp;
        // Progress is experience over the level's CostExp. For example, 40 of 200 fills 0.2.
        mExpProgress.fillAmount = (curExp * 1.0f) / mPlayerUpGrade_t.CostExp;
        mUpgradeCostGold.text = mPlayerUpGrade_t.CostGold.ToString();
        mUpgradeCostDiamond.text = mPlayerUpGrade_t.CostDiamond.ToString();
    }
    
    /// <summary>
    /// 初始化武器
    /// </summary>
    private void InitWeapon()
    {
        var weaponID = UserModel.Instance.mCurWearWeaponID;
        var weaponData = StaticDataInterface.WeaponInfo.GetData(weaponID);
        mWeaponName.text = weaponData.Name;
        mWeaponIcon.sprite = weaponData.WeaponIcon;
        mWeaponIcon.SetNativeSize();

        for (var i = 0; i < mSkillNames.Length; i++)
        {
            // Slots beyond the weapon's SkillList count are hidden. A weapon with one skill and
            // two slots hides slot 1. mSkillLevels is only written, never hidden.
            mSkillIcons[i].gameObject.SetActive(i < weaponData.SkillList.Count);
            mSkillNames[i].gameObject.SetActive(i < weaponData.SkillList.Count);
            if (mSkillIcons[i].gameObject.activeSelf)
            {
                mSkillIcons[i].sprite = weaponData.SkillList[i].SkillIcon;
                mSkillIcons[i].SetNativeSize();
                mSkillNames[i].text = weaponData.SkillList[i].Name;
                // The level comes from UserModel per weapon ID and skill ID.
                var level = UserModel.Instance.GetWeaponSkillLevel(weaponID, weaponData.SkillList[i].Id);
                mSkillLevels[i].text = "Lv." + level;
            }
            
        }
    }

    // 初始化角色属性列表
    private void InitRoleAttributeInfo()
    {
        // UserModel中的属性 + 武器的属性
        int hp = mPlayerUpGrade_t.Hp + mWeaponData.HP; 
        // Each shown value is the level row's value plus the weapon's. For example, Attack 100
        // plus 25 shows 125.
        int attack = mPlayerUpGrade_t.Attack + mWeaponData.Attack; 
        int attackSpeed = mPlayerUpGrade_t.AttackSpeed + mWeaponData.AttackSpeed;  
        int moveSpeed = mPlayerUpGrade_t.MoveSpeed + mWeaponData.MoveSpeed;  
        int critRate = mPlayerUpGrade_t.CritRate + mWeaponData.CritRate;
        int critDamage = mPlayerUpGrade_t.CritDamage + mWeaponData.CritDamage;
        int angger = mPlayerUpGrade_t.MaxAnger + mWeaponData.MaxAnger;
        int recoverAnger = mPlayerUpGrade_t.RecoverAnger + mWeaponData.RecoverAnger;
        
        mHpValue.text = hp.ToString();
        mAttackValue.text = attack.ToString();
        mAttackSpeedValue.text = attackSpeed.ToString();
        mMoveSpeedVale.text = moveSpeed.ToString();
        mCritRateValue.text = critRate.ToString();
        mCriteDamageValue.text = critDamage.ToString();
        mAngerValue.text = angger.ToString();
        mRecoverAngerValue.text = recoverAnger.ToString();
    }
    
    /// <summary>
    /// 升级
    /// </summary>
    private void UpgradeLevel()
    {
        // The checks run in the order experience, gold, diamonds. The first failure shows its tip
        // and nothing is deducted. Experience is compared but not subtracted here.
        if (UserModel.Instance.mCurExp < mPlayerUpGrade_t.CostExp)
        {
            DialogManager.Instance.AddTipDialog("升级经验不足");
            return;
        }

        if (UserModel.Instance.mGold < mPlayerUpGrade_t.CostGold)
        {
            DialogManager.Instance.AddTipDialog("铜币不足");
            return;
        }
        
        if (UserModel.Instance.mDiamond < mPlayerUpGrade_t.CostDiamond)
        {
            DialogManager.Instance.AddTipDialog("钻石不足");
            return;
        }

        UserModel.Instance.mGold -= mPlayerUpGrade_t.CostGold;
        UserModel.Instance.mDiamond -= mPlayerUpGrade_t.CostDiamond;
        // The new level is the current one plus one. The row is then reloaded for that new level
        // before redrawing.
        UserModel.Instance.UpdatePlayerLevel(UserModel.Instance.mCurLevel + 1);
        // 重新加载数据
        mPlayerUpGrade_t = StaticDataInterface.UserPlayer.GetPlayerDataByLevel(UserModel.Instance.mCurLevel);
        // Only the level section and the attribute totals are redrawn, and the weapon section
        // stays as it was.
        InitRoleInfo();
        InitRoleAttributeInfo();
    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "weapon":            //武器
                DialogManager.Instance.CreateDialog("UI/Weapon/WeaponDialog");
                break;
            case "skill1":
            {
                // The skill dialog receives mWeaponData and its SkillList entry at
                // index 0.
                var parame = new Dictionary<string, object>
                {
                    {"WeaponData", mWeaponData},
                    {"SkillDate", mWeaponData.SkillList[0]}
                };
                DialogManager.Instance.CreateDialog("UI/Skill/SkillDialog", parame);  
            }
                break;
            case "skill2":
            {
                // Same as skill1, but passes SkillList index 1.
                var parame = new Dictionary<string, object>
                {
                    {"WeaponData", mWeaponData},
                    {"SkillDate", mWeaponData.SkillList[1]}
                };
                DialogManager.Instance.CreateDialog("UI/Skill/SkillDialog", parame);  
            }
                break;
            case "upGrade":         // 升级
                UpgradeLevel();
                break;
            case "talent":          //天赋
                DialogManager.Instance.AddTipDialog("暂未开启");
                break;
            case "close":
                // Destroying the dialog triggers OnDestroy, which drops both message listeners.
                DialogManager.Instance.DestroyDialog(this);
                break;
        }
    }

}
