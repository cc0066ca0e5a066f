/*
 * Settings for spawning one effect: the prefab, whether to attach it to a unit and at which point,
 * the draw layer, the scale, the automatic removal delay, and how to orient it.
 */
using UnityEngine;

namespace SydaVan
{
    public class EffectConfig : ToggleClass
    {
        public GameObject EffectRes;
        
        public bool IsAttachUnit = false;
        
        public ViewPointType ViewPointType = ViewPointType.None;

        /// <summary>
        /// For unattached effects, this value is cast to int and used as the world Z position.
        /// </summary>
        public LayerOrder LayerOrder = LayerOrder.Bottom;
        
        /// <summary>
        /// Used only when greater than 0. The effect is then scaled uniformly in X and Y.
        /// </summary>
        public float Scale = 1;

        public bool IsAutoDestory = true;
        
        /// <summary>
        /// Delay in seconds before removal, applied only when IsAutoDestory is set.
        /// </summary>
        public float AutoDestoryTime = 2f;

        public DirectionFinder EffectDirection = new DirectionFinder(ActionExcutionReason.SkillRelease);
    }
}
