/*
 * Converts between 2D direction vectors and Z rotations in degrees, and applies a rotation to a
 * GameObject.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// Angles are Z rotations in degrees within [0, 360); 0 points along +X, 90 along +Y.
    /// </summary>
    public static class MathHelper
    {
        public static float GetRotationByDirection(Vector3 direction)
        {
            // Atan2 returns -180 to 180 degrees; FixAngle maps, for example, -90 to 270.
            return FixAngle(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        }

        public static Vector3 GetDirectionByRotation(float rotation)
        {
            float radian = rotation * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0);
        }

        public static float FixAngle(float angle)
        {
            angle %= 360;
            // C# % keeps the dividend's sign, so -450 % 360 gives -90, and adding 360 gives 270.
            return angle < 0 ? angle + 360 : angle;
        }

        public static void SetRotation(GameObject gameObject, float rotation)
        {
            gameObject.transform.rotation = Quaternion.Euler(0, 0, rotation);
        }
    }
}
