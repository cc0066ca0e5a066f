/*
 * A trigger zone that acts as a switch for a MapTrapCtrl, which links each child switch to itself
 * through InitSwitch. On contact with a NormalSwitch, the player turns the lever sprite, and 0.3
 * seconds later the switch's boolean flips and the trap re-checks all its switches. On an
 * Interactive switch, contact only shows a mark and arms the trap; the flip happens later, when
 * the trap receives its interactive message. Leaving the zone disarms it and can flip the switch
 * back.
 */
using UnityEngine;
using DG.Tweening;
using SydaVan;

public class MapSwitchTriggerCtrl : CustomBehaviour
{
    public bool mCurSwitchValue = false;
    public AudioClip mSound;
    public SpriteRenderer mSwitchSprite;
    public SpriteRenderer mInteractiveMark;

    private MapTrapCtrl mTrapCtrl;
    private bool mInitSwitchValue = false;
    private BoxCollider2D mAddCollider;
    void Start()
    {
        // The zone comes from the sprite itself: a trigger box sized to its bounds is added, and
        // the sprite is then made fully transparent, so the zone is invisible but still works.
        SpriteRenderer triggerSprite = transform.GetComponent<SpriteRenderer>();
        mAddCollider = transform.gameObject.AddComponent<BoxCollider2D>();
        mAddCollider.size = new Vector2(triggerSprite.bounds.size.x, triggerSprite.bounds.size.y);
        mAddCollider.isTrigger = true;
        mInteractiveMark.gameObject.SetActive(false);

        triggerSprite.color = new Color(1, 1, 1, 0);
    }

    protected override void Update()
    {
        base.Update();
    }

    public void InitSwitch(MapTrapCtrl trapCtrl) {
        this.mTrapCtrl = trapCtrl;

        // Records whether the trap began in any state other than Close.
        mInitSwitchValue = trapCtrl.mTrapStatus != TrapStatus.Close;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Entries are ignored while the trap is mid-change or a reset is pending. The IDs start at
        // 0 by field default, so entries are also ignored until MapTrapCtrl.Start has set them to
        // -1.
        if (mTrapCtrl.mIsChanging) {
            return;
        }

        if (mTrapCtrl.mResetActionMoveCameraID != -1 || mTrapCtrl.mResetActionID != -1)
        {
            return;
        }

        if (mTrapCtrl.mTriggerType == TrapTriggerType.NormalSwitch)
        {
            if (collision.tag != Constant.TAG_PLAYER) { return; }

            ChangeSwitch(true);

            // Removing the added collider makes a plain switch one-shot. Switches that flip on
            // every entry, or that a reset will flip back, keep it.
            if (!mTrapCtrl.mEachEnterChange && !mTrapCtrl.mIsReset) {
                Destroy(mAddCollider);
            }
        }
        else if (mTrapCtrl.mTriggerType == TrapTriggerType.Interactive) {
            // Only the player arms the switch, as only the player's exit disarms it.
            if (collision.tag != Constant.TAG_PLAYER) { return; }
            ChangeSwitch(true);
        }
    }

    /// <summary>
    /// isInitiative is true for player-driven flips and false for resets and exits. MapTrapCtrl
    /// skips its delay, camera pan and reset scheduling when it is false.
    /// </summary>
    public void ChangeSwitch(bool isInitiative) {
        if (mTrapCtrl.mTriggerType == TrapTriggerType.Interactive)
        {
            mInteractiveMark.gameObject.SetActive(true);
            mTrapCtrl.mIsWaitingInteractive = true;

            return;
        }
        else if (mTrapCtrl.mTriggerType == TrapTriggerType.NormalSwitch)
        {
            TriggerSwitch(isInitiative);
        }
    }

    public void TriggerSwitch(bool isInitiative) {
        var delayTime = PlaySwitchAnim();
        StartSchedulerOnce(() => {
            // The value flips only after the lever animation, so when UpdateTrap compares it with
            // the trap's stored snapshot, it sees a change.
            mCurSwitchValue = !mCurSwitchValue;
            mTrapCtrl.UpdateTrap(isInitiative);
        }, delayTime);
    }

    public void ResetSwitchValue() {
        // For a NormalSwitch this flips the value again, which undoes the earlier flip. For an
        // Interactive switch it re-arms the mark instead.
        ChangeSwitch(false);
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_PLAYER) {
            if (mTrapCtrl.mExitChange) {
                ChangeSwitch(false);
            }

            mInteractiveMark.gameObject.SetActive(false);
            mTrapCtrl.mIsWaitingInteractive = false;
        }
    }

    public float PlaySwitchAnim() {
        float delayTime = 0.3f;
        // The lever toggles between 0 and 90 degrees. The test allows for the readback's rounding,
        // so a lever caught mid-rotation (z at 45, say) still heads for 90.
        if (Mathf.Abs(mSwitchSprite.transform.localEulerAngles.z - 90) < 1f)
        {
            mSwitchSprite.transform.DORotate(new Vector3(0, 0, 0), delayTime);
        }
        else {
            mSwitchSprite.transform.DORotate(new Vector3(0, 0, 90), delayTime);
        }

        AudioManager.Instance.PlaySound(mSound);
        return delayTime;
    }
}
