// 所有功能的基类
// 主要功能：
// 1.AddChild（） 添加子类
// 2.AddComponent（） 添加新功能
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using ET;

namespace SydaVan
{
    /// <summary>
    /// Base node of an ownership tree rooted at Master. Every entity is made through the static
    /// Create methods. It owns its children, its components keyed by type, and its own timers. It
    /// is torn down with Destroy, which cascades to the children before the components and timers.
    /// </summary>
    public abstract class Entity : IDisposable
    {
        public static bool EnableLog { get; set; } = false;
        
        private Entity _parent;

        /// <summary>
        /// Shared by all entities, so scheduler ids are unique across every entity. The first id
        /// handed out is 2, because StartScheduler increments before using the value.
        /// </summary>
        private static long UniqueID = 1;



        /// <summary>
        /// 储存调度id与对应的调度事件对应关系
        /// </summary>
        private Dictionary<long, SchedulerItem> mSchedulerList = new Dictionary<long, SchedulerItem>();
        
        /// <summary>
        /// 调度单元
        /// </summary>
        private class SchedulerItem
        {
            /// <summary>
            /// Seconds between firings. An item fires once its accumulated mTime reaches this
            /// value.
            /// </summary>
            public float mIntervalTime = 0;
            
            public float mTime = 0;
            /// <summary>
            /// A negative value repeats forever, and zero fires once and is then removed. A
            /// positive N fires N+1 times in total: it is decremented on each firing and removed
            /// only by the firing that finds it at zero.
            /// </summary>
            public int mLoopTimes = 0;
            public Action mAction;
            
            public SchedulerItem(float intervalTime, int loopTimes, Action action)
            {
                mIntervalTime = intervalTime;
                mTime = 0;
                mLoopTimes = loopTimes;
                mAction = action;
            }
        }

        
        /// <summary>
        /// 初始化数据，用于存储产生entity时的参数
        /// </summary>
        protected object InitData;
        
        

        /// <summary>
        /// 主体功能
        /// </summary>
        public static MasterEntity Master => MasterEntity.Instance;

        #region 私有方法

        /// <summary>
        /// 创建不同的对象实例
        /// </summary>
        private static Entity NewEntity(Type entityType)
        {
            // Activator needs a public parameterless constructor. A type that is not an Entity
            // yields null here, and the next line then throws a NullReferenceException.
            var entity = Activator.CreateInstance(entityType) as Entity;
            
            entity.Id = IdGenerater.GenerateId();



            // Master.Entities groups every live instance by its exact runtime type, creating
            // each list on first use; Dispose takes the instance out again.
            if (Master.Entities.ContainsKey(entityType) == false)
            {
                Master.Entities.Add(entityType, new List<Entity>());
            }

            Master.Entities[entityType].Add(entity);
            
            // Every entity gets an UpdateComponent before it has a parent and before its Awake has
            // run.
            entity.AddComponent<UpdateComponent>();

            return entity;
        }
        
        #endregion
        
        /// <summary>
        /// The entity is registered and attached to Master, which fires OnSetParent, and only then
        /// does Awake receive initData. OnSetParent overrides therefore cannot rely on InitData
        /// yet.
        /// </summary>
        public static T Create<T>(object initData = null) where T : Entity
        {
            var entity = NewEntity(typeof(T)) as T;

            Master.AddChild(entity);
            
            entity.Awake(initData);

            return entity;
        }

        /// <summary>
        /// 创建对象
        /// </summary>
        public static T CreateWithParent<T>(Entity parent, object initData = null) where T : Entity
        {
            // parent must be non-null. The child joins the parent's Children before Awake runs.
            var entity = NewEntity(typeof(T)) as T;
            
            parent.AddChild(entity);
            
            entity.Awake(initData);
            
            return entity;
        }

        public static Entity Create(Type entityType, object initData = null)
        {
            var entity = NewEntity(entityType);

            Master.AddChild(entity);
            
            entity.Awake(initData);

            return entity;
        }
        
        public static Entity CreateWithParent(Type entityType, Entity parent, object initData = null)
        {
            var entity = NewEntity(entityType);

            parent.AddChild(entity);
            
            entity.Awake(initData);
            
            return entity;
        }
        
        /// <summary>
        /// The guarded teardown path: a second call returns early. OnDestroy always runs before
        /// Dispose, so overrides still see the children, components and timers intact.
        /// </summary>
        public static void Destroy(Entity entity)
        {
            if (entity.IsDisposed)
            {
                return;
            }
            
            entity.OnDestroy();
            entity.Dispose();
        }

        /// <summary>
        /// 当前Entity唯一id，建议不要使用Id，方便进一步扩展
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 父类
        /// </summary>
        public Entity Parent
        {
            get
            {
                return _parent;
            }
            private set
            {
                _parent = value;
                // Every parent change, including detaching to Master in RemoveChild, calls the
                // OnSetParent hook after the field is updated.
                OnSetParent(value);
            }
        }

        #region 子类管理

        /// <summary>
        /// 子类
        /// </summary>
        public List<Entity> Children { get; private set;} = new List<Entity>();

        public virtual void OnSetParent(Entity parent)
        {
        }

        /// <summary>
        /// 获取父类
        /// </summary>
        public T GetParent<T>() where T : Entity
        {
            return Parent as T;
        }
        

        /// <summary>
        /// 添加子类，root = master parent 是 master
        /// </summary>
        public void AddChild(Entity child)
        {
            // A child that is already listed here is added again. The child is not taken out of a
            // previous parent's list; SetParent does that step.
            Children.Add(child);
            child.Parent = this;
        }

        /// <summary>
        /// 移除子类
        /// </summary>
        public void RemoveChild(Entity child)
        {
            // Removes only the first occurrence. The Parent setter then points the child at
            // Master, firing OnSetParent with Master.
            Children.Remove(child);
            // 移除操作是指某个物体消失，其父类指向MasterEntity
            child.Parent = Master;
        }

        /// <summary>
        /// 给当前Entity创建一个子类
        /// </summary>
        public T CreateChild<T>(object initData = null) where T : Entity
        {
            return Entity.CreateWithParent<T>(this, initData);
        }

        #endregion




        /// <summary>
        /// 创建，初始化,initData 需要新建对象时的参数
        /// </summary>
        public virtual void Awake(object initData = null)
        {
            // Overrides that skip base.Awake leave InitData null.
            InitData = initData;
        }
      
        /// <summary>
        /// 销毁时执行的方法
        /// </summary>
        public virtual void OnDestroy()
        {
            
        }
        
        /// <summary>
        /// 销毁一个Entity，委托给子Entity去实现
        /// </summary>
        public void Dispose()
        {
            // 先销毁所有子Entity
            if (this.Children.Count > 0)
            {
                // Iterates backwards because each destroyed child removes itself from this list
                // through RemoveChild during its own Dispose.
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    // Covers the list shrinking by more than one entry during a single child's
                    // teardown, for example when a child's OnDestroy destroys a sibling. Without
                    // this check, the index would run past the end.
                    if (i >= Children.Count)
                    {
                        continue;
                    }
                    
                    Entity.Destroy(Children[i]);
                }
                
                // Empties the list even if some entry was not removed during the loop.
                this.Children.Clear();
            }
            
            // Detaching points this entity's Parent at Master, firing OnSetParent one last time.
            Parent?.RemoveChild(this);

            if (Master != null && Master.Entities.TryGetValue(GetType(), out var entities))
            {
                entities.Remove(this);
            }

            // Each component gets OnDestroy and then Dispose, in dictionary enumeration order.
            foreach (var component in this.Components.Values)
            {
                component.OnDestroy();
                component.Dispose();
            }

            Components.Clear();

            // Pending timers are dropped, so a WaitAsync started on this entity never resumes once
            // the entity is disposed.
            RemoveAllScheduler();
            
            // Set last, so the entity counts as alive for the whole teardown.
            IsDisposed = true;
        }

        public bool IsDisposed { get; private set;}

        #region Component Functions

        /// <summary>
        /// 存储所有挂载在该Entity上的Component
        /// </summary>
        public Dictionary<Type, Component> Components { get; set; } = new Dictionary<Type, Component>();

        /// <summary>
        /// 添加一个新的功能
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            // Needs a parameterless constructor. Entity and Enable are set before Setup runs, so
            // Setup can already reach its owner.
            T component = Activator.CreateInstance<T>();

            component.Entity = this;
            
            component.Enable = true;

            // Keyed by the exact type T. A second component of the same T makes Dictionary.Add
            // throw an ArgumentException; the instance has already been created by then but is not
            // yet registered with Master or set up.
            this.Components.Add(typeof(T), component);
            
            Master.AllComponents.Add(component);

            component.Setup();

            return component;
        }
        
        /// <summary>
        /// Same steps as the parameterless overload, except that initData is passed to Setup.
        /// </summary>
        public T AddComponent<T>(object initData) where T : Component
        {
            T component = Activator.CreateInstance<T>();

            component.Entity = this;
            
            component.Enable = true;

            this.Components.Add(typeof(T), component);
            
            Master.AllComponents.Add(component);

            component.Setup(initData);

            return component;
        }

        public void RemoveComponent<T>() where T : Component
        {
            // Throws a KeyNotFoundException unless a component was added under exactly T. A
            // subclass registered under its own type is not found here through its base type.
            var component = Components[typeof(T)];

            component.OnDestroy();
            
            component.Dispose();
            
            Components.Remove(typeof(T));
        }

        /// <summary>
        /// 获取Component
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            // Linear scan that also matches subclasses and interface implementations of T. When
            // several match, the first in dictionary enumeration order wins; when none match, null
            // is returned.
            foreach (var itemKvp in Components)
            {
                var type = itemKvp.Value.GetType();

                if (type == typeof(T) || typeof(T).IsAssignableFrom(type))
                {
                    return itemKvp.Value as T;
                }
            }

            return null;
        }

        #endregion


        #region Member Function

        /// <summary>
        /// Moves this entity to a new parent. It first leaves the old parent's Children, which sets
        /// Parent to Master and fires OnSetParent, and then joins the new parent. Passing null
        /// leaves it with Parent set to Master.
        /// </summary>
        public void SetParent(Entity parent)
        {
            this.Parent?.RemoveChild(this);
            
            parent?.AddChild(this);
        }

        #endregion

        #region 调度操作
        /// <summary>
        /// 每隔intervalTime 调用callback
        /// </summary>
        public long StartScheduler(Action callback, float intervalTime, int loopTimes = -1)
        {
            // Returns the id that RemoveScheduler needs. The callback runs only from this entity's
            // Update(dt), so the timer advances only while something keeps calling Update.
            mSchedulerList.Add(++UniqueID, new SchedulerItem(intervalTime, loopTimes, callback));

            return UniqueID;
        }
        

        /// <summary>
        /// 延迟intervalTime后调用一次callback
        /// </summary>
        public long StartSchedulerOnce(Action callback, float intervalTime)
        {
            // loopTimes 0 means the callback fires exactly once, intervalTime seconds from now,
            // and the item is then removed.
            return StartScheduler(callback, intervalTime, 0);
        }

        /// <summary>
        /// 等待指定秒数
        /// </summary>
        public async ETTask<bool> WaitAsync(float time)
        {
            // Resumes with true when the one-shot timer fires. If the entity is disposed first,
            // its timers are cleared and the task never completes.
            ETTaskCompletionSource<bool> tcs = new ETTaskCompletionSource<bool>();

            StartSchedulerOnce(() =>
            {
                tcs.SetResult(true);
            }, time);
            
            return await tcs.Task;
        }

        /// <summary>
        /// 等待指定毫秒数
        /// </summary>
        public async ETTask<bool> WaitAsync(long time)
        {
            // Milliseconds become seconds, so 1500 turns into 1.5f.
            return await WaitAsync(time / 1000.0f);
        }

        /// <summary>
        /// Unknown ids are ignored. Removing a timer from inside a callback is allowed because
        /// Update iterates over a copy and skips the removed one.
        /// </summary>
        public void RemoveScheduler(long schedulerId)
        {
            mSchedulerList.Remove(schedulerId);
        }

        public void RemoveAllScheduler()
        {
            mSchedulerList.Clear();
        }

        /// <summary>
        /// Advances every timer on this entity by dt seconds and fires the ones that are due.
        /// </summary>
        public virtual void Update(float dt)
        {
            if (mSchedulerList.Count == 0)
            {
                return;
            }

            // Iterating a snapshot lets callbacks add or remove timers, or destroy the entity,
            // without breaking the enumeration. Timers added during this pass first advance on the
            // next call; timers removed during it, or cleared by the destroy, are skipped.
            var cachedSchedulerList = new Dictionary<long, SchedulerItem>(mSchedulerList);
            
            foreach (var itemKvp in cachedSchedulerList)
            {
                if (!mSchedulerList.ContainsKey(itemKvp.Key))
                {
                    continue;
                }
                var item = itemKvp.Value;

                item.mTime += dt;

                // With an interval of 0.5 and frames of 0.2, mTime goes 0.2, 0.4, 0.6, so the
                // timer fires on the third frame.
                if (item.mTime >= item.mIntervalTime)
                {
                    if (item.mLoopTimes == 0)
                    {
                        // The item is removed before its callback runs, so a one-shot that throws
                        // is not retried.
                        mSchedulerList.Remove(itemKvp.Key);
                    }
                    else if (item.mLoopTimes > 0)
                    {
                        item.mLoopTimes--;

                        // Resetting to 0 instead of subtracting the interval drops the overshoot.
                        // In the example above, the next firing again takes three frames, 0.6
                        // seconds after the last.
                        item.mTime = 0;
                    }
                    else
                    {
                        item.mTime = 0;
                    }

                    // A throwing callback is logged and does not stop the other due timers in this
                    // pass.
                    try
                    {
                        item.mAction?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.StackTrace);
                    }
                }
            }
        }


        #endregion
    }
}
