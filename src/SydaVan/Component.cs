using System;

namespace SydaVan
{
    /// <summary>
    /// A unit of behaviour attached to an Entity with AddComponent. MasterEntity updates every
    /// enabled component each frame and drops the disposed ones.
    /// </summary>
    public abstract class Component : IDisposable
    {
        public Entity Entity { get; set; }

        public bool Enable { get; set; }

        public bool Disable => !Enable;

        public bool IsDisposed { get; private set; }

        public virtual void Setup(object initData = null)
        {
        }

        public virtual void Update(float dt)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public void Dispose()
        {
            Enable = false;
            IsDisposed = true;
        }
    }
}
