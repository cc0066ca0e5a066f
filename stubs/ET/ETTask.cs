// Stand-in for ET's old-style ETTask, ETTask<T>, ETTaskCompletionSource<T> and their async method builders.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace System.Runtime.CompilerServices
{
    // Not in the net48 reference assemblies; the compiler accepts one declared here.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class AsyncMethodBuilderAttribute : Attribute
    {
        /// <summary>
        /// In this stub, builderType is discarded and no BuilderType property is exposed, unlike
        /// the .NET attribute of the same name, which keeps the type in that property.
        /// </summary>
        public AsyncMethodBuilderAttribute(Type builderType)
        {
        }
    }
}

namespace ET
{
    // The task is its own awaiter. Continuations run synchronously when it completes.
    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder))]
    public class ETTask : INotifyCompletion
    {
        private bool mCompleted;
        private Exception mException;
        private Action mContinuation;

        public bool IsCompleted
        {
            get { return mCompleted; }
        }

        public ETTask GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
            ThrowIfFaulted();
        }

        protected void ThrowIfFaulted()
        {
            if (mException != null)
            {
                ExceptionDispatchInfo.Capture(mException).Throw();
            }
        }

        public void OnCompleted(Action continuation)
        {
            if (mCompleted)
            {
                continuation();
            }
            else
            {
                mContinuation += continuation;
            }
        }

        // Fire and forget; an exception that ends the task is logged.
        public void Coroutine()
        {
            OnCompleted(() =>
            {
                if (mException != null)
                {
                    Log.Error(mException);
                }
            });
        }

        internal void Complete(Exception exception)
        {
            if (mCompleted)
            {
                throw new InvalidOperationException("TaskT_TransitionToFinal_AlreadyCompleted");
            }
            mCompleted = true;
            mException = exception;
            Action c = mContinuation;
            mContinuation = null;
            c?.Invoke();
        }
    }

    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder<>))]
    public class ETTask<T> : ETTask
    {
        private T mResult;

        public new ETTask<T> GetAwaiter()
        {
            return this;
        }

        public new T GetResult()
        {
            ThrowIfFaulted();
            return mResult;
        }

        internal void SetResult(T result)
        {
            mResult = result;
            Complete(null);
        }
    }

    public class ETTaskCompletionSource<T>
    {
        public ETTask<T> Task { get; } = new ETTask<T>();

        public void SetResult(T result)
        {
            Task.SetResult(result);
        }
    }

    public struct ETAsyncTaskMethodBuilder
    {
        public ETTask Task { get; private set; }

        public static ETAsyncTaskMethodBuilder Create()
        {
            return new ETAsyncTaskMethodBuilder { Task = new ETTask() };
        }

        public void SetResult()
        {
            Task.Complete(null);
        }

        public void SetException(Exception exception)
        {
            Task.Complete(exception);
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        // The state machine has saved its state; a boxed copy carries on from there.
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    public struct ETAsyncTaskMethodBuilder<T>
    {
        public ETTask<T> Task { get; private set; }

        public static ETAsyncTaskMethodBuilder<T> Create()
        {
            return new ETAsyncTaskMethodBuilder<T> { Task = new ETTask<T>() };
        }

        public void SetResult(T result)
        {
            Task.SetResult(result);
        }

        public void SetException(Exception exception)
        {
            Task.Complete(exception);
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }
}
