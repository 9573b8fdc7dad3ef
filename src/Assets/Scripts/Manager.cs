/*
 * Holds the play scene's ad setting, read in Awake from the PlayerPrefs key GGValSave (0 when
 * absent). It also shows a hint for two seconds through Invoke, which names the private HideHint
 * by string.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    public static Manager _instance;

    // 广告开关（0：关闭）
    [HideInInspector]
    public int ggType;
    // 提示文字
    public Text hintLabel;

    // 敌人位置
    [HideInInspector]
    public Vector3[] enemyPosList1;
    [HideInInspector]
    public bool isPlay;
    [HideInInspector]
    public int enemyNum;

    private void Awake()
    {
        _instance = this;
        ggType = PlayerPrefs.GetInt("GGValSave");
    }

    // 插屏广告
    public void InterstitialPlay(int index)
    {
        AdsManager.instance.CommonInsertAdsShow();
    }

    /// <summary>
    /// 显示提示，几秒后隐藏
    /// </summary>
    public void ShowPopupHint(string text)
    {
        hintLabel.text = text;
        hintLabel.gameObject.SetActive(true);
        Invoke("HideHint", 2f);
    }

    private void HideHint()
    {
        hintLabel.gameObject.SetActive(false);
    }
}
