/*
 * While a destination is set, moves the object each frame straight toward it in XY at speed units
 * per second, and clears the path on arrival.
 */
using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 2D寻路代理：每帧在XY平面上把物体直线移向目标点（没有真正的导航网格），到达后清除路径
    /// </summary>
    public class NavMeshAgent2D : MonoBehaviour
    {
        public float speed = 3.5f;
        public float radius = 0.5f;

        private Vector2 mDestination;

        public bool hasPath { get; private set; }

        public bool SetDestination(Vector2 target)
        {
            mDestination = target;
            hasPath = true;
            // Any target is accepted.
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        private void Update()
        {
            if (!hasPath)
            {
                return;
            }
            var position = transform.position;
            var delta = mDestination - (Vector2)position;
            var step = speed * Time.deltaTime;
            var next = mDestination;
            // When the remaining distance fits within this frame's step, the object snaps to the
            // destination; at speed 3.5 and 0.02 s the step is 0.07.
            if (delta.magnitude > step)
            {
                next = (Vector2)position + delta.normalized * step;
            }
            else
            {
                hasPath = false;
            }
            // Z is kept, so the layer order does not change.
            transform.position = new Vector3(next.x, next.y, position.z);
        }
    }
}
