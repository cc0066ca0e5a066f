/*
 * Drives the local player in battle. It turns input into movement, makes attacks face the nearest
 * enemy, limits blinks by stamina, toggles the weapon, and keeps the main camera on the player
 * each frame. Stamina (Power) is clamped to 0–100. A blink costs 50 and blocks positive changes
 * for one second, and reaching 0 disables blinking until Power is back at 100. MoveCamera pans to
 * a point and back while the battle is paused, and mIsMoveCamera suspends the per-frame follow
 * meanwhile.
 */
using System;
using DG.Tweening;
using SydaVan;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SelfPlayerController : PlayerController
{
    /// <summary> 摄像机移动速度 </summary>
    public float mCameraMoveSpeed = 0.1f;
    
    /// <summary> 交互开关 </summary>
    public GameInteractiveSwitch mGameSwitch;
    /// <summary> 玩家体力 </summary>
    public int Power
    {
        get { return _power; }
        set
        {
            // While mCanRecoverPower is false, positive assignments are dropped, even decreases
            // such as 100 to 80; zero or negative values always apply. mCanAvoidance turns off
            // only at 0 and back on only at 100. So stamina at 50 after one blink still allows a
            // second blink, which brings it to 0.
            if (value > 0)
            {
                if (!mCanRecoverPower)
                {
                    return;
                }
            }
            _power = value;
            if (_power <= 0)
            {
                _power = 0;
                mCanAvoidance = false;
            }
            if (_power >= 100)
            {
                _power = 100;
                mCanAvoidance = true;
            }
        }
    }

    /// <summary> 能否回避 </summary>
    public bool mCanAvoidance = true;

    /// <summary> 体力是否可以恢复 </summary>
    public bool mCanRecoverPower = true;

    private int _power = 100;

    /// <summary> 摄像机正在移动 </summary>
    public bool mIsMoveCamera;

    /// <summary> 增加知识书 </summary>
    public long mAddBookCount;

    protected override void Update()
    {
        base.Update();
        UpdateCamera();
    }

    public bool IsEnableMove()
    {
        if (!BattleContext.Instance.mPlayerUnit.mIsEnableMove)
        {
            return false;
        }
        if (BattleContext.Instance.mPlayerUnit.mIsDead)
        {
            return false;
        }
        return  true;
    }
    
    public bool IsEnableAttack()
    {
        return  true;
    }

    public bool IsEnableBlink()
    {
        if (!mCanAvoidance)
        {
            return false;
        }
        return true;
    }

    public void PlayerMove(Vector3 dir)
    {
        MoveDirection(dir);
    }

    public void PlayerStopMove()
    {
        StopMove();
    }

    protected override void SwitchWeapon()
    {
        //刀
        string toWeapon = UserModel.Instance.mCurWearWeaponID == "DaDao" ? "TaiDao" : "DaDao";
        WeaponDataObject weaponData = StaticDataInterface.WeaponInfo.GetData(toWeapon);
        UserModel.Instance.mCurWearWeaponID = toWeapon;
        GameManager.Instance.mPlayerUnit.SwitchWeapon(weaponData);
    }
    
    public void PlayerAttack()
    {
        if (mGameSwitch == GameInteractiveSwitch.None)
        {
            Debug.Log("攻击");
            //寻找最近的敌方unit
            UnitEntity playerUnit = GameManager.Instance.mPlayerUnit;
            UnitEntity enemyUnit = BattleContext.Instance.FindNearUnit(playerUnit, GroupType.EnemyTeam, mAttackSearchRange);
            if (enemyUnit!= null)
            {
                Vector3 dir = enemyUnit.mPosition - playerUnit.mPosition;
                // A zero vector has no direction, so the facing stays unchanged when the enemy
                // stands exactly on the player's position.
                if (dir != Vector3.zero)
                {
                    float angle = MathHelper.GetRotationByDirection(dir);
                    playerUnit.mUnitViewComponent.SetRotation(angle);
                }
            }
            Attack();   
        }
        else
        {
            // With an interaction switch active, the attack still plays and the dialog for that
            // switch opens afterwards.
            Attack();
            GameFunction.OpenInteractiveDialog(mGameSwitch);
        }
    }

    public void PlayerBlink(Vector2 dir)
    {
        //闪烁之前  先检测体力
        if (!IsEnableBlink())
        {
            // Out of stamina, the player is halted instead of blinking. The unit-level blink flag
            // is only checked after this.
            StopMove();
            return;
        }
        if (!BattleContext.Instance.mPlayerUnit.mIsEnableBlink)
        {
            return;
        }
        Debug.Log("闪现");
        ExecBlink(dir);
        //  体力更新
        Power -= 50;
        // The cost is applied while recovery is still allowed, so the setter accepts the positive
        // result (100 to 50). Only then is recovery locked.
        mCanRecoverPower = false;
        // Invoke finds the method by name after one second, so renaming UpdateRecoverPower would
        // leave recovery locked.
        Invoke("UpdateRecoverPower",1);
    }

    void UpdateRecoverPower()
    {
        mCanRecoverPower = true;
    }

    //***摄像机运镜***//
    void UpdateCamera()
    {
        if (BattleContext.Instance.mPlayerUnit == null || BattleContext.Instance.mPlayerUnit.mIsDead)      //玩家死亡的时候摄像机要停止移动
        {
            return;
        }
        // While MoveCamera's tween runs, following here would overwrite the tweened position every
        // frame.
        if (mIsMoveCamera)
        {
            return;
        }
        if (BattleContext.Instance != null && BattleContext.Instance.mPlayerUnit != null)
        {
            Vector3 pos = new Vector3(BattleContext.Instance.mPlayerUnit.mPosition.x,
                BattleContext.Instance.mPlayerUnit.mPosition.y, Camera.main.transform.position.z);
            Camera.main.transform.position = pos;
        }
    }
    
    /// <summary>
    /// 摄像机移动到目标点后再移动回来
    /// </summary>
    public void MoveCamera(Vector3 targetPos, Action insertCallBack, Action endCallBack)
    {
        
        mIsMoveCamera = true;
        //----------移动前操作------------------//
        //禁止摇杆操作
        GameUiController.Instance.DisableJoytick();
        //游戏暂停
        BattleContext.Instance.mGameStatus = BattleStatus.Pasue;
        //-------------------------------------//

        Vector3 oldPos = new Vector3(BattleContext.Instance.mPlayerUnit.mPosition.x,
            BattleContext.Instance.mPlayerUnit.mPosition.y, Camera.main.transform.position.z);
        // The return point is the player's position at call time, not where the player is when the
        // pan ends. Both points keep the camera's z.
        targetPos = new Vector3(targetPos.x, targetPos.y, Camera.main.transform.position.z);
        // Timeline: a 1 s linear move to the target, a 0.5 s pause, insertCallBack, a 1 s pause, a
        // 1 s move back, then the end step, 3.5 s in total.
        Sequence seq = DOTween.Sequence();
        seq.Append(Camera.main.transform.DOMove(targetPos, 1).SetEase(Ease.Linear));//移动到目标点
        seq.AppendInterval(0.5f);                                                 //等一下
        seq.AppendCallback(() =>
        {
            insertCallBack?.Invoke();
        });
        seq.AppendInterval(1f);                                                   //等一下
        seq.Append(Camera.main.transform.DOMove(oldPos, 1).SetEase(Ease.Linear)); //再移动回来
        seq.AppendCallback(() =>
        {  
            //恢复游戏运行
            mIsMoveCamera = false;
            // The follow lock is cleared and the battle resumed before endCallBack runs, so the
            // callback sees a running game.
            BattleContext.Instance.mGameStatus = BattleStatus.Running;
            endCallBack?.Invoke();
        });
        
        
    }
    
}
