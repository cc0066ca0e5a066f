using System.Collections.Generic;

namespace SydaVan
{
    /// <summary>
    /// Movement state of a unit: its nav-mesh agent (null for the player) and the moves under way.
    /// </summary>
    public class MotionComponent : Component
    {
        public NavMeshAgent2D mNavMeshAgent;

        public bool IsEnableNav => mNavMeshAgent != null && mNavMeshAgent.enabled;

        public void SetNavEnable(bool enable)
        {
            if (mNavMeshAgent != null)
            {
                mNavMeshAgent.enabled = enable;
            }
        }

        /// <summary>
        /// After a direct move, turning the agent back on places it where the unit now is.
        /// </summary>
        public void ForceSyncAgentPosition()
        {
            SetNavEnable(true);
        }

        /// <summary>
        /// Force-stops every motion action this unit is executing.
        /// </summary>
        public void StopMove()
        {
            foreach (Entity child in new List<Entity>(MasterEntity.Instance.Children))
            {
                if (child is ActionMotionExecutionEntity motion && motion.mExecutor == Entity)
                {
                    motion.OnMoveForceStop();
                }
            }
        }
    }
}
