/*
 * Leaves a trail of fading copies behind the creating unit as it moves. Every frame, Update adds
 * the unit's movement in the XY plane to a running distance. Once that distance reaches
 * mOffsetInterval, it clones mCopyNode at the unit's position and rotation. Each clone fades its
 * sprite to transparent and shrinks over half a second, and is then destroyed. The clones stay
 * under this object, and their running tweens are kept so that OnDestroy can kill them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SydaVan
{
    public class EffectAfterimage : EffectBase
    {
        public float mOffsetInterval = 0.05f;

        public GameObject mCopyNode;

        /// <summary>
        /// Set in Start so the first frame measures movement from where the unit stood then, not
        /// from the origin.
        /// </summary>
        Vector3 mLastPosition = Vector3.zero;
        float mCurOffset = 0f;

        List<Tweener> mTweenList = new List<Tweener>();

        void Start()
        {
            // mCreatorUnit must be assigned before the first frame, because the unit's position is
            // read here and on every update.
            mLastPosition = mCreatorUnit.mPosition;
        }

        void OnDestroy()
        {
            // Kills the running tweens so none keeps animating a copy after this object is gone.
            foreach (var tweenAnim in mTweenList)
            {
                tweenAnim.Kill();
            }
        }

        protected override void Update()
        {
            base.Update();
            var offsetPos = mCreatorUnit.mPosition - mLastPosition;
            // Depth changes are ignored, so only planar movement adds to the trail distance.
            offsetPos.z = 0;

            mCurOffset += offsetPos.magnitude;
  
            if (mCurOffset >= mOffsetInterval)
            {
                CreateAfterimage();
                // The remainder is kept. With an interval of 0.05 and a jump of 0.12 in one frame,
                // one copy is made and 0.02 carries over. A frame therefore never makes more than
                // one copy.
                mCurOffset %= mOffsetInterval;
            }

            mLastPosition = mCreatorUnit.mPosition;
        }

        void CreateAfterimage()
        {
            // mCopyNode acts as the template. It is activated next because the clone keeps the
            // template's active state.
            var copyEffectObj = Instantiate(mCopyNode);

            copyEffectObj.SetActive(true);
            
            copyEffectObj.transform.SetParent(this.transform);

            // Applied after SetParent so the copy uses the template's local scale under this
            // effect, not the scale that keeps its world size.
            copyEffectObj.transform.localScale = mCopyNode.transform.localScale;
            copyEffectObj.transform.position = mCreatorUnit.mPosition;
            copyEffectObj.transform.rotation = mCreatorUnit.mUnitViewComponent.mGameObject.transform.rotation;
            
            // The copy must contain a SpriteRenderer somewhere in its hierarchy. Its alpha goes to
            // 0 while its local scale tweens to a uniform 0.5, both over 0.5 seconds.
            var colorTween = copyEffectObj.GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
            var scaleTween = copyEffectObj.transform.DOScale(0.5f, 0.5f);
            mTweenList.Add(colorTween);
            mTweenList.Add(scaleTween);
            scaleTween.OnComplete(() =>
            {
                mTweenList.Remove(colorTween);
                mTweenList.Remove(scaleTween);
                Destroy(copyEffectObj);
            });
        }
    }
}
