/*
 * A component set up on a unit's model. It gives the model's radius and its body sprite, maps an
 * animation type the model lacks to one it has, and finds attach points by type. Both lookups scan
 * their lists in order and take the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 模型上的配置：模型半径、身体精灵（受击变色）、动画替换、挂点
    /// </summary>
    public class AnimationConfig : MonoBehaviour
    {
        [Serializable]
        public class AnimationReplace
        {
            public AnimationType mFrom;
            public AnimationType mTo;
        }

        [Serializable]
        public class ModelPoint
        {
            public ViewPointType mPointType;
            public GameObject mPoint;
        }

        /// <summary>
        /// Defaults to 0.5 when the model does not set it.
        /// </summary>
        public float mModeRadius = 0.5f;
        public SpriteRenderer mBodySprite;
        public List<AnimationReplace> mAnimationReplaces = new List<AnimationReplace>();
        public List<ModelPoint> mModelPoints = new List<ModelPoint>();

        /// <summary>
        /// 模型没有某个动画状态时，换成替换表中的动画
        /// </summary>
        public AnimationType ConvertAnimationType(AnimationType animationType)
        {
            // Only the first entry whose mFrom matches is used, and the mapping is not followed
            // again. With Attack→Idle and Idle→Move, Attack gives Idle.
            var replace = mAnimationReplaces.Find(e => e.mFrom == animationType);
            // A type with no entry comes back unchanged.
            return replace == null ? animationType : replace.mTo;
        }

        /// <summary>
        /// 挂点，没有时返回null
        /// </summary>
        public GameObject GetModelPoint(ViewPointType pointType)
        {
            // When several entries share a point type, the first one wins.
            var point = mModelPoints.Find(e => e.mPointType == pointType);
            return point == null ? null : point.mPoint;
        }
    }
}
