/*
 * Shows a unit's health as the fill amount of an image, starting full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaVan
{
    /// <summary>
    /// 单位血条
    /// </summary>
    public class RoleHpWeight : MonoBehaviour
    {
        public Image mHpImage;

        public void InitItem()
        {
            UpdateHp(1f);
        }

        public void UpdateHp(float ratio)
        {
            mHpImage.fillAmount = ratio;
        }
    }
}
