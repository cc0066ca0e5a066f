/*
 * Gives one collider's spawn delay in seconds and its angle offset.
 */
namespace SydaVan
{
    /// <summary>
    /// 创建一个碰撞体的延迟（秒）与角度偏移
    /// </summary>
    public class CreateConfig
    {
        public float mDelayTime;
        public float mOffsetAngel;
    }
}
