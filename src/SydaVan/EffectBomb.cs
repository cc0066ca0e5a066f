/*
 * Countdown bomb visual. Over mBombTime seconds, a progress arc shrinks from 360 to 0 through the
 * material's _Arc1 value. At zero, the explosion object is shown and the background and progress
 * sprite are hidden. After that, updates do nothing more.
 */
using DG.Tweening;
using ET;
using UnityEngine;

namespace SydaVan
{
    public class EffectBomb : EffectBase
    {
        public GameObject mBgObj;

        public SpriteRenderer mProgressSprite;

        public GameObject mBombEffect;
        
        /// <summary>
        /// Must be positive. With 0, the step per frame becomes infinite and the bomb goes off on
        /// the first frame.
        /// </summary>
        public float mBombTime = 4f;

        /// <summary>
        /// Remaining arc in degrees. Once it reaches 0, the countdown branch never runs again.
        /// </summary>
        float mAngel = 360f;
        

        void Start()
        {
           
        }

        protected override void Update()
        {
            base.Update();
            
            if (mAngel > 0)
            {
                // Decreases at 360/mBombTime degrees per second. With the default of 4 seconds,
                // that is 90 degrees per second.
                mAngel -= 360f / mBombTime * Time.deltaTime;

                if (mAngel <= 0)
                {
                    // Clamped to 0 so the final arc value sent to the shader is exactly zero,
                    // never negative.
                    mAngel = 0;
                    mProgressSprite.material.SetFloat("_Arc1", mAngel);

                    mBombEffect.SetActive(true);
                    mBgObj.SetActive(false);
                    mProgressSprite.gameObject.SetActive(false);
                    
                    return;
                }

                // Reading .material gives this renderer its own material instance, so each bomb's
                // arc is independent.
                mProgressSprite.material.SetFloat("_Arc1", mAngel);
            }
        }
    }
}
