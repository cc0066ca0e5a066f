// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal float mPosition;
        internal int mLoops = 1;
        internal LoopType mLoopType;
        internal Ease mEase = Ease.OutQuad;
        internal bool mKilled;
        internal bool mNested;
        internal TweenCallback mOnComplete;

        // Time of all loops; infinite loops count as one inside a sequence.
        internal abstract float FullDuration { get; }

        // Puts the tween at the given time; false when its target was destroyed.
        internal abstract bool Goto(float time, bool callbacks);

        public void Kill(bool complete = false)
        {
            if (mKilled)
            {
                return;
            }
            if (complete && mLoops >= 0)
            {
                // In this stub, Kill(true) moves the tween to its end but never invokes
                // mOnComplete. DOTween's Kill(true) completes the tween and so fires its
                // OnComplete.
                Goto(FullDuration, false);
            }
            mKilled = true;
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object mTarget;
        private readonly float mDuration;
        private readonly Func<Action<float>> mStartup;
        private Action<float> mSetter;

        // startup runs when the tween first plays and captures the start value; the setter it
        // returns takes progress 0..1 along start→end (more than 1 for incremental loops).
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            mTarget = target;
            mDuration = duration;
            mStartup = startup;
            DOTween.Add(this);
        }

        internal UnityEngine.Object Target
        {
            get { return mTarget; }
        }

        internal override float FullDuration
        {
            get { return mDuration * Math.Max(mLoops, 1); }
        }

        internal override bool Goto(float time, bool callbacks)
        {
            if (mTarget == null)
            {
                return false;
            }
            if (mSetter == null)
            {
                mSetter = mStartup();
            }
            int loop;
            float t;
            if (mDuration <= 0f || (mLoops >= 0 && time >= FullDuration))
            {
                loop = Math.Max(mLoops, 1) - 1;
                t = 1f;
            }
            else
            {
                loop = (int)(time / mDuration);
                t = (time - loop * mDuration) / mDuration;
            }
            switch (mLoopType)
            {
                case LoopType.Yoyo:
                    mSetter(loop % 2 == 1 ? Evaluate(1f - t) : Evaluate(t));
                    break;
                case LoopType.Incremental:
                    mSetter(loop + Evaluate(t));
                    break;
                default:
                    mSetter(Evaluate(t));
                    break;
            }
            return true;
        }

        // OutQuad is DOTween's default ease.
        private float Evaluate(float t)
        {
            return mEase == Ease.OutQuad ? t * (2f - t) : t;
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> mItems = new List<Item>();
        private float mDuration;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal override float FullDuration
        {
            // Gives only the summed length of the items and Goto never wraps, so SetLoops(n) still
            // plays a sequence once here, and -1 keeps it alive without replaying. DOTween repeats
            // a sequence by its loop count.
            get { return mDuration; }
        }

        public Sequence Append(Tween t)
        {
            t.mNested = true;
            mItems.Add(new Item { start = mDuration, tween = t });
            mDuration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            mDuration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            mItems.Add(new Item { start = mDuration, callback = callback });
            return this;
        }

        // Items run in order, so a later tween starts from where the earlier one left its target.
        internal override bool Goto(float time, bool callbacks)
        {
            foreach (Item item in mItems)
            {
                if (item.done || time < item.start || mKilled)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    if (callbacks)
                    {
                        item.callback();
                    }
                    continue;
                }
                if (item.tween.mKilled)
                {
                    continue;
                }
                float local = Math.Min(time - item.start, item.tween.FullDuration);
                if (!item.tween.Goto(local, callbacks))
                {
                    return false;
                }
                if (local >= item.tween.FullDuration)
                {
                    item.done = true;
                }
            }
            return true;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static DOTweenComponent sRunner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            // The runner goes with an engine reset; its tweens go with it.
            if (sRunner == null)
            {
                sTweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sRunner = go.AddComponent<DOTweenComponent>();
            }
            sTweens.Add(t);
        }

        internal static int KillTarget(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in sTweens.ToArray())
            {
                if (!t.mNested && !t.mKilled && t is Tweener tw && (object)tw.Target == target)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in sTweens.ToArray())
            {
                if (t.mNested || t.mKilled)
                {
                    continue;
                }
                t.mPosition += dt;
                bool finished = t.mLoops >= 0 && t.mPosition >= t.FullDuration;
                if (!t.Goto(finished ? t.FullDuration : t.mPosition, true))
                {
                    t.mKilled = true;
                }
                else if (finished)
                {
                    t.mKilled = true;
                    t.mOnComplete?.Invoke();
                }
            }
            sTweens.RemoveAll(t => t.mNested || t.mKilled);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        // Called when the tween plays to its end, not when it is killed first.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.mLoops = loops == 0 ? 1 : loops;
            t.mLoopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                v.y = y;
                target.localPosition = v;
            }, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.eulerAngles, delta = ShortestDelta(start, endValue);
                return p => target.eulerAngles = start + delta * p;
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles, delta = ShortestDelta(start, endValue);
                return p => target.localEulerAngles = start + delta * p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.y, y =>
            {
                Vector3 v = target.localScale;
                v.y = y;
                target.localScale = v;
            }, endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        // The start value is read when the tween first plays.
        private static Tweener To(UnityEngine.Object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float start = getter();
                return p => setter(Mathf.LerpUnclamped(start, endValue, p));
            });
        }

        private static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = getter();
                return p => setter(Vector3.LerpUnclamped(start, endValue, p));
            });
        }

        // Per axis, the shortest way round (RotateMode.Fast).
        private static Vector3 ShortestDelta(Vector3 from, Vector3 to)
        {
            return new Vector3(ShortestDelta(from.x, to.x), ShortestDelta(from.y, to.y), ShortestDelta(from.z, to.z));
        }

        private static float ShortestDelta(float from, float to)
        {
            float a = (to - from) % 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }
    }
}
