/*
 * Gives each behaviour a set of frame-driven timers keyed by ids from a counter shared by all
 * instances. Timers advance with unscaled Time.deltaTime in Update, so a subclass that overrides
 * Update must call base.Update for its timers to run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaVan
{
    /// <summary>
    /// 基础对象，提供定时器方法
    /// </summary>
	public class CustomBehaviour : MonoBehaviour
	{
		private static long UniqueID = 1L;
		private Dictionary<long, SchedulerItem> mSchedulerList = new Dictionary<long, SchedulerItem>();

		/// <summary>
		/// 定时器对象
		/// </summary>
		private class SchedulerItem
		{
			public float mIntervalTime;
			public float mTime;
			public int mLoopTimes;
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
		/// 启动定时器
		/// </summary>
		/// <param name="callback">回调函数</param>
		/// <param name="intervalTime">间隔时间</param>
		/// <param name="loopTimes">循环次数，-1表示永久循环</param>
		protected long StartScheduler(Action callback, float intervalTime, int loopTimes = -1)
		{
			// Ids are pre-incremented, so the first id is 2 and ids are never reused. A loop count
			// of n fires n+1 times, so 2 fires three times. A count of 0 fires once, and a
			// negative count repeats until the timer is removed.
			mSchedulerList.Add(++UniqueID, new SchedulerItem(intervalTime, loopTimes, callback));
			return UniqueID;
		}

		protected long StartSchedulerOnce(Action callback, float intervalTime)
		{
			return StartScheduler(callback, intervalTime, 0);
		}

		protected void RemoveScheduler(long schedulerId)
		{
			mSchedulerList.Remove(schedulerId);
		}
		
		protected void RemoveAllScheduler()
		{
			mSchedulerList.Clear();
		}

		protected virtual void Update()
		{
			if (mSchedulerList.Count == 0)
				return;

			// Iterating a copy lets callbacks add or remove timers. Timers removed earlier in this
			// frame are skipped, and new ones start next frame. Elapsed time resets to 0 instead
			// of keeping the overshoot.
			var schedulerList = new Dictionary<long, SchedulerItem>(mSchedulerList);
			foreach (var item in schedulerList)
			{
				if (!mSchedulerList.ContainsKey(item.Key))
					continue;
				item.Value.mTime += Time.deltaTime;
				if (item.Value.mTime >= item.Value.mIntervalTime)
				{
					if (item.Value.mLoopTimes == 0)
						mSchedulerList.Remove(item.Key);
					else if (item.Value.mLoopTimes > 0)
					{
						item.Value.mLoopTimes--;
						item.Value.mTime = 0;
					}
					else
						item.Value.mTime = 0;

					try
					{
						item.Value.mAction?.Invoke();
					}catch(Exception e)
					{
						Debug.LogWarning("Update:" + e);
					}
					
				}
			}
		}
	}
}
