/*
 * Sets the frame rate, single touch and release-build logging, and keeps this object across scene
 * loads. After a short delay it starts the ad, payment, analytics and SDK managers in a fixed
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InitializerComponent : MonoBehaviour
{
    private SchedulerManager mSchedulerManager;
    void Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        if (!Debug.isDebugBuild)
        {
            //关闭日志信息
            Debug.unityLogger.logEnabled = false;
        }

        DontDestroyOnLoad(gameObject);

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        mSchedulerManager = SchedulerManager.Instance;

        yield return new WaitForSeconds(0.01f);

        //需要尽早初始化广告
        AdManager.Instance.Init();

        //需要尽早初始化支付
        IAPManager.GetInstance().Init();

        //用户数据初始化，低优先级初始化
        DataAnalyticsManager.GetInstance().Init();

        //ohayoo 初始化
        OHayooSDK.Instance.Init();
    }

    private void Update()
    {
        // mSchedulerManager is already assigned here, because StartCoroutine runs Init up to its
        // first yield during Start.
        mSchedulerManager.Update();
    }
}
