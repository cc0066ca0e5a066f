/*
 * Shows the skill library's point generation and lets the player collect points or upgrade the
 * library. Start subscribes to three message routes and draws the UI. Level and accumulated-point
 * messages redraw the rate and total, and the cooldown message reruns InitLibraryCD. All figures
 * come from the table row for the current library level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillLibraryDialog : BaseDialog, IMessageHandler
{
    public Text mAddSkillPoints;
    public Text mGetSkillPoints;
    // Start is called before the first frame update
    void Start()
    {
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_SKILL_LIBRARY_LEVEL, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GRAND_TOTAL_SKILL_POINT, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_SKILL_LIBRARY_CD, this);
        InitUI();
        InitLibraryCD();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
    }

    public void MessageCallbackHandler(string route, object msg)
    {
        if (route == Constant.MSG_UPDATE_SKILL_LIBRARY_LEVEL)
        {
            InitUI();
        }
        else if (route == Constant.MSG_UPDATE_GRAND_TOTAL_SKILL_POINT)
        {
            InitUI();
        }
        else if (route == Constant.MSG_UPDATE_SKILL_LIBRARY_CD)
        {
            InitLibraryCD();
        }
    }

    void InitUI()
    {
        Static_SkillLibrary_t skillLibrary = StaticDataInterface.SkillLibrary.GetSkillDatasByID(UserModel.Instance.mSkillLibraryLevel);
        //乘以书本数
        long perSecond = skillLibrary.AddSkillPoint * UserModel.Instance.mSkillBookCount;
        mAddSkillPoints.text = perSecond + "/s";
        // Shows accumulated points over the current level's cap.
        mGetSkillPoints.text = UserModel.Instance.mGrandTotalSkillPoint + "/" + skillLibrary.MaxSkillPoint;
    }

    void InitLibraryCD()
    {
        // Only once the cooldown has run out does it look up the home level the current library
        // row requires and the player's home level.
        if (UserModel.Instance.mSkillLibraryCD <= 0)
        {
            long needLevel = StaticDataInterface.SkillLibrary.GetSkillDatasByID(UserModel.Instance.mSkillLibraryLevel).RequireHomeLevel;
            long level = GameFunction.GetHomeLevel();
        }
    }

    public void ButtonClick(string parameter)
    {
        if (parameter == "close")
        {
            DialogManager.Instance.DestroyDialog(this, false);
        }
        else if (parameter == "getSkillPoint")
        {
            // Moves all accumulated points into talent points and resets the pool to zero.
            UserModel.Instance.mTalentPoints += UserModel.Instance.mGrandTotalSkillPoint;
            UserModel.Instance.mGrandTotalSkillPoint = 0;
        }
        else if (parameter == "study")
        {
            //藏经室升级
            if (UserModel.Instance.mSkillLibraryCD > 0)
            {
                return;
            }
            // The upgrade is refused silently if a cooldown is running, if no row exists for the
            // next level, or if the home level is below the current row's RequireHomeLevel.
            if (StaticDataInterface.SkillLibrary.GetSkillDatasByID(UserModel.Instance.mSkillLibraryLevel + 1) == null
                || GameFunction.GetHomeLevel() < StaticDataInterface.SkillLibrary.GetSkillDatasByID(UserModel.Instance.mSkillLibraryLevel).RequireHomeLevel)
            {
                return;
            }

            UserModel.Instance.mSkillLibraryLevel += 1;
            // A successful upgrade raises the level by one and starts a fresh cooldown of
            // Constant.SKILL_LIBRARY_CD.
            UserModel.Instance.mSkillLibraryCD = Constant.SKILL_LIBRARY_CD;
        }
    }
}
