/*
 * Settings for a bullet: the visual to spawn, and its speed in units per second.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 子弹配置
    /// </summary>
    public class BulletConfig : ToggleClass
    {
        public GameObject mBulletRes;
        public float mSpeed = 10f;
    }
}
