/*
 * Keeps an offset between device time and network time, and reports date changes. GetWorldTime
 * queries each listed server over NTP on its own background thread. The first thread to succeed
 * stores the offset and clears mIsGetingNetTime, which ends the coroutine's wait; otherwise a
 * 10-second scheduled timeout clears it. TimestampNow adds the offset to local time.
 * StartRefreshTime checks for a new day at once and then every 60 seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 外部时间服务器管理器
/// </summary>
public class WorldTimeManager : MonoBehaviour {
	public static WorldTimeManager Instance = null;
	private static List<string> NTP_SERVER_URL_LIST = new List<string>() {
		"time.apple.com", 
		"ntp.aliyun.com", 
		"time.windows.com",
		"time.google.com"
	};

	private bool mWorldTimeValid = false;
	private long mOffsetTime = 0;

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	private bool mIsGetingNetTime = false;
	public System.Collections.IEnumerator GetWorldTime(System.Action<long> callback) 
    {
		// A second call while a query is running ends at once and never invokes its callback.
		if (mIsGetingNetTime) {
			Debug.LogWarning ("当前正在更新世界时间，无法重复获取");
			yield break;
		}
		mIsGetingNetTime = true;

		// 尝试连续服务器获取时间
        mIsGetNetworkSuccess = false;
		mGetTimeThreads = new List<Thread>();
        foreach (var serverUrl in NTP_SERVER_URL_LIST) {
			mGetTimeThreads.Add(GetNetworkTime(serverUrl));
		}

		if (mTimeoutAction != null) {
			SchedulerManager.Instance.RemoveScheduler(mTimeoutAction);
		}
		mTimeoutAction = SchedulerManager.Instance.SchedulerOnce(ThreadTimeout, 10f);

		yield return new WaitUntil(() => {
			return !mIsGetingNetTime;
		});

		if (mTimeoutAction != null) {
			SchedulerManager.Instance.RemoveScheduler(mTimeoutAction);
		}

		// Threads still waiting are aborted once a result or the timeout arrives.
		if (mGetTimeThreads != null) {
			foreach (var thread in mGetTimeThreads) {
				thread.Abort();
			}
			mGetTimeThreads = null;
		}

		if (mIsGetNetworkSuccess) {
			long result = TimestampNow();
			Debug.Log("获取时间成功：" + Utils.TimestampToDateTime(result, Config.TIMEZONE_OFFSET_HOUR));
			Debug.Log("误差值：" + mOffsetTime);
			callback?.Invoke(result);
		} else {
			Debug.Log("获取时间失败");
			// On failure the callback receives 0 instead of a timestamp.
			callback?.Invoke(0);
		}
	}

	private bool mIsGetNetworkSuccess = false;
	private Action mTimeoutAction = null;
	private List<Thread> mGetTimeThreads = null;
	private void ThreadTimeout()
	{
		mIsGetingNetTime = false;
		mTimeoutAction = null;
	}
	private Thread GetNetworkTime(string server) {		
		Thread serverThread = null;
		try {
			serverThread = new Thread(new ParameterizedThreadStart(GetRemoteTime));
			serverThread.IsBackground = true;
			serverThread.Start(server);
		}
		catch {
			serverThread.Abort();
			Debug.LogWarning("线程错误");
		}	
		return serverThread;	
	}

	private void GetRemoteTime(System.Object obj) {
		//测试将误差设置为0
		if (!Config.NTP_CHECK_ENBALE) {
			// With NTP_CHECK_ENBALE off, every thread reports success at once with a zero offset,
			// so world time equals device time.
			mOffsetTime = 0;
			mWorldTimeValid = true;
			mIsGetingNetTime = false;
			mIsGetNetworkSuccess = true;
			return;
		}

		string server = obj as string;

		try {
			byte[] timeData = new byte[48];
			timeData[0] = 0x1B;
			// Uses the first address the host resolves to and NTP port 123. Any failure leaves the
			// shared flags for other threads or the timeout to settle.
			IPEndPoint ipEndPoint = new IPEndPoint(Dns.GetHostEntry(server).AddressList[0], 123);
			using Socket socket = new Socket(ipEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			socket.ReceiveTimeout = 3000 + 1000;
			socket.Connect(ipEndPoint);
			socket.Send(timeData);
			socket.Receive(timeData);
			socket.Close();
			// Bytes 40–47 hold a big-endian count of seconds since 1900 plus a 32-bit fraction.
			// For example, a fraction of 0x80000000 adds 0x80000000 × 1000 / 0x100000000 = 500 ms.
			ulong intPart = (ulong)timeData[40] << 24 | (ulong)timeData[41] << 16 | (ulong)timeData[42] << 8 | (ulong)timeData[43];
			ulong fractPart = (ulong)timeData[44] << 24 | (ulong)timeData[45] << 16 | (ulong)timeData[46] << 8 | (ulong)timeData[47];
			ulong milliseconds= (intPart * 1000ul + (fractPart * 1000ul) / 0x100000000L);
			DateTime date = new DateTime(1900, 1, 1, 0, 0, 0).AddMilliseconds((long)milliseconds);
			long offsetTime = Utils.DateTimeToTimestamp(date) - Utils.TimestampNow();
			// The stored offset changes only when the new one differs by more than 30000, so small
			// jitter leaves it as it is.
			if (Math.Abs (offsetTime - mOffsetTime) > 30 * 1000) {
				mOffsetTime = offsetTime;
			}

			mWorldTimeValid = true;
			mIsGetingNetTime = false;
			mIsGetNetworkSuccess = true;
		}
		catch {
		}
	}

	/// <summary>
	/// 获取当前世界时间
	/// </summary>
	/// <returns>时间戳</returns>
	public long TimestampNow() {
		return Utils.TimestampNow() + mOffsetTime;
	}

	/// <summary>
	/// 判断世界时间是否有效
	/// </summary>
	public bool IsWorldTimeSafe()
	{
		return mWorldTimeValid;
	}

	void OnApplicationFocus(bool focus)
	{
		//经测试收到监听页面聚焦的时候，刷新世界时间
		if (focus && !mIsGetingNetTime) {
			// Regaining focus marks world time invalid until a fresh query succeeds.
			mWorldTimeValid = false;
			StartCoroutine (GetWorldTime (null));
		}
	}

	// ---------------------------------------------------------
	// 时间刷新监听,在世界管理器刷新的
	// ---------------------------------------------------------
	/// <summary>
	/// 开始日期刷新机制
	/// </summary>
	private static string KEY_LAST_TIME_MANAGER_REFLASH_TIME = "KEY_LAST_TIME_MANAGER_REFLASH_TIME";
	private long mLastReflashTime;
	public void StartRefreshTime()
	{
		string lastTimeString = PlayerPrefsEx.GetString(KEY_LAST_TIME_MANAGER_REFLASH_TIME);
		if (!string.IsNullOrEmpty(lastTimeString))
		{
			mLastReflashTime = long.Parse(lastTimeString);
		}

		RefreshTime();
		SchedulerManager.Instance.Scheduler(RefreshTime, 60f);

	}
	/// <summary>
	/// 暂停日期机制
	/// </summary>
	public void StopRefreshTime() {
		SchedulerManager.Instance.RemoveScheduler(RefreshTime);
	}
	/// <summary>
	/// 刷新时间
	/// </summary>
	private void RefreshTime()
	{
		long curTime = Utils.TimestampNow();

		// This compares against the previous check stored in PlayerPrefsEx, so the first check
		// also reports a day change that happened while the app was closed.
		if (Utils.GetDaysInterval(curTime, mLastReflashTime, Config.TIMEZONE_OFFSET_HOUR) > 0)
		{
			//判定进入了新的一天
			Debug.Log("日期更新");
			// 发个消息 告知日期更换了
			MessageManager.GetInstance().EmitMessage(Constant.MSG_DATE_REFRESH_NOTIFY, null);
		}

		// Each check is saved, so the next session compares against it.
		mLastReflashTime = curTime;

		PlayerPrefsEx.SetString(KEY_LAST_TIME_MANAGER_REFLASH_TIME, mLastReflashTime.ToString());
	}
}
