/*
 * Singleton root entity that holds a dictionary of entity lists keyed by type and a flat list of
 * components. Each frame it ticks every component that is not disposed and not disabled. Create
 * builds the instance on the first call and returns the existing one on later calls. Destroy tears
 * the instance down and clears the reference, so the next Create starts fresh.
 */
using System;
using System.Collections.Generic;

namespace SydaVan
{
    public sealed class MasterEntity : Entity
    {
        public Dictionary<Type, List<Entity>> Entities
        {
            get;
            private set;
        } = new Dictionary<Type, List<Entity>>();
        public List<Component> AllComponents
        {
            get;
            private set;
        } = new List<Component>();


        public static MasterEntity Instance { get; private set; }

        /// <summary>
        /// The constructor is private, so instances come only from Create.
        /// </summary>
        private MasterEntity() { }
        public static MasterEntity Create()
        {
            if (null == Instance)
            {
                Instance = new MasterEntity();
                Instance.Init();
            }

            return Instance;
        }

        private void Init()
        {
            
        }

        public static void Destroy()
        {
            if (null == Instance)
            {
                return;
            }

            Entity.Destroy(Instance);

            Instance = null;
        }

        public override void Update(float dt)
        {
            if (this.AllComponents.Count == 0)
            {
                return;
            }

            // Iterating backwards means RemoveAt on a disposed component does not skip the next
            // element. It also means components appended during an Update are not visited this
            // frame.
            for (int i = this.AllComponents.Count - 1; i >= 0; i--)
            {
                Component component = this.AllComponents[i];
                if (component.IsDisposed)
                {
                    this.AllComponents.RemoveAt(i);
                    continue;
                }
                if (component.Disable)
                {
                    continue;
                }

                component.Update(dt);
            }
        }
        public void FixedUpdate(float dt)
        {
            if (this.AllComponents.Count == 0)
            {
                return;
            }

            // Uses the same pruning and skipping as Update, and passes dt to each component's
            // Update method.
            for (int i = this.AllComponents.Count - 1; i >= 0; i--)
            {
                Component component = this.AllComponents[i];
                if (component.IsDisposed)
                {
                    this.AllComponents.RemoveAt(i);
                    continue;
                }
                if (component.Disable)
                {
                    continue;
                }

                component.Update(dt);
            }
        }
    }
}
