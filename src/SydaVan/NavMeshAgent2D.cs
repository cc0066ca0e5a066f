using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// 2D寻路代理：每帧在XY平面上把物体直线移向目标点（没有真正的导航网格）
    /// </summary>
    public class NavMeshAgent2D : MonoBehaviour
    {
        public float speed = 3.5f;
        public float radius = 0.5f;
        public float stoppingDistance;
        public bool isStopped;

        private Vector2 mDestination;

        public bool hasPath { get; private set; }

        public Vector2 destination
        {
            get { return mDestination; }
            set { SetDestination(value); }
        }

        public float remainingDistance => hasPath ? (mDestination - (Vector2)transform.position).magnitude : 0;

        public bool SetDestination(Vector2 target)
        {
            mDestination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        public bool Warp(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            hasPath = false;
            return true;
        }

        private void Update()
        {
            if (!hasPath || isStopped)
            {
                return;
            }
            var position = transform.position;
            var delta = mDestination - (Vector2)position;
            var step = speed * Time.deltaTime;
            if (delta.magnitude <= Mathf.Max(step, stoppingDistance))
            {
                hasPath = false;
                if (delta.magnitude > stoppingDistance)
                {
                    transform.position = new Vector3(mDestination.x, mDestination.y, position.z);
                }
                return;
            }
            var next = (Vector2)position + delta.normalized * step;
            transform.position = new Vector3(next.x, next.y, position.z);
        }
    }
}
