// Stand-in of the ad SDK (AdsManager, AdsManager2, SendInfo): no ad network here. Nothing is shown and no
// reward is given: a rewarded video answers "not watched", unless a test's own call sets videoWatched.
using UnityEngine;

public class AdsManager
{
    public static AdsManager instance = new AdsManager();
    public bool isCanShowInsert_1 = true;
    public bool isCanShowInsert_2 = true;
    public bool isCanShowInsert_3 = true;

    public void CommonInsertAdsShow() => Debug.Log("[广告] 请求插屏广告");
    public void PreLoadVideo() => Debug.Log("[广告] 预加载视频");
    public void UnCommonvideoAdsShow(int index) => Debug.Log("[广告] 请求激励视频 " + index);
}

public class AdsManager2
{
    public enum VIDEO_TYPE_INDEX { VIDEO_INDEX0, VIDEO_INDEX1, VIDEO_INDEX2 }

    public static AdsManager2 Instance = new AdsManager2();
    // 只有测试自己的调用可以改为已看完
    public bool videoWatched;

    public void playFullVideoAds(GameObject go, string callback, int index) => Debug.Log("[广告] 请求全屏视频 " + index);

    public void playVideoAds(GameObject go, string callback, VIDEO_TYPE_INDEX index)
    {
        Debug.Log("[广告] 请求激励视频 " + index);
        go.SendMessage(callback, new SendInfo { isScucc = videoWatched });
    }
}

public class SendInfo
{
    public bool isScucc;
}
