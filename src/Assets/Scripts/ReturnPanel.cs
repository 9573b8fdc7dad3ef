/*
 * Closes this panel, or returns to the scene at build index 1, first showing an interstitial when
 * the ad type is 2 or 3 and counting returns under the "InRunMainScene" key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnPanel : MonoBehaviour
{

    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    // 返回主页面
    public void OnReturnMainPanel()
    {
        // 插屏广告
        if (Manager._instance.ggType == 2)
        {
            Manager._instance.InterstitialPlay(1);
        }

        if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(1);
        }


        int inMainSceneTimes = PlayerPrefs.GetInt("InRunMainScene");
        inMainSceneTimes = inMainSceneTimes + 1;
        PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
        SceneManager.LoadScene(1);
    }

}
