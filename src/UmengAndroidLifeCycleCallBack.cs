/*
 * Keeps its object alive across scene loads and forwards application pause, resume and quit events
 * to the matching Umeng.Analytics calls.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause) //退出游戏
        {
            Umeng.Analytics.onPause();
        }
        else//进入游戏
        {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
