/*
 * Builds the end-of-round ranking screen and paces interstitial ads when the panel starts. Start
 * clears the start panel's indication objects and fills each row from GoManager's player list. It
 * then requests a full-screen video, marks the game over and, on every second result screen, may
 * show an interstitial. Each interstitial flag on AdsManager is cleared when used and restored by
 * a delayed coroutine, so that ad type is held back for the delay. The continue button counts
 * visits in PlayerPrefs and reloads the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    #region Public property

    public static GameOverPanel _instance;

    // 展示列表
    public Transform items;
    // 高亮方格图片
    public Sprite itemSprite;

    #endregion

    #region 系统函数

    private void Start()
    {
        // Destroys every indicator object, then empties the list so it holds no references to
        // destroyed objects.
        if (StartPanel._instance.arrIndicationArr.Count != 0)
        {
            for (int m = 0; m < StartPanel._instance.arrIndicationArr.Count; m++)
            {
                Destroy(StartPanel._instance.arrIndicationArr[m]);
            }

            StartPanel._instance.arrIndicationArr.Clear();
        }

        RankList();

        AdsManager2.Instance.playFullVideoAds(this.gameObject, "", 1);

        StartPanel._instance.isGameOver = true;


        // Static counter shared across result screens: it rises on each visit and is reset to 0
        // once it reaches 2, so the interstitial check runs on the 2nd, 4th, 6th visit and so on.
        UIManager.inResultTimes++;
        if (UIManager.inResultTimes >= 2)
        {
            if (UIManager._instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;
                // The coroutine is started by name, so this string must match the method name
                // exactly.
                StartCoroutine("ResetTimeGG1");
            }

            if (UIManager._instance.ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_2 = false;
                StartCoroutine("ResetTimeGG2");
            }

            if (UIManager._instance.ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_3 = false;
                StartCoroutine("ResetTime");
            }

            UIManager.inResultTimes = 0;
        }
    }

    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0f);
        AdsManager.instance.isCanShowInsert_3 = true;
    }
    /// <summary>
    /// Holds back type-1 interstitials for 80 seconds after one is shown.
    /// </summary>
    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80f);
        AdsManager.instance.isCanShowInsert_1 = true;
    }

    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30f);
        AdsManager.instance.isCanShowInsert_2 = true;
    }
    #endregion

    #region Mono函数
    private void RankList()
    {
        for (int i = 0; i < items.childCount; i++)
        {
            // Row i's child is looked up as "Itme" plus i+1, so row 0 finds "Itme1", and row i
            // shows playerList[i].
            Transform tran = items.GetChild(i).Find("Itme" + (i + 1));
            // Only an entry with a Player_Control gets the highlight sprite, white text and the
            // stored player name; any other entry is read as EnemyAI_Control.
            if (GoManager._instance.playerList[i].GetComponent<Player_Control>() != null)
            {
                tran.GetComponent<Image>().sprite = itemSprite;
                tran.Find("Image").GetComponent<Image>().color = Color.white;
                tran.Find("takeCount").GetComponent<Text>().color = Color.white;
                tran.Find("x").GetComponent<Text>().color = Color.white;
                tran.Find("name").GetComponent<Text>().color = Color.white;

                tran.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<Player_Control>().takeCount.ToString();
                tran.Find("name").GetComponent<Text>().text = AllManager.playerName;

                if (!GoManager._instance.playerList[i].GetComponent<Player_Control>().isPlayerBeing)
                {
                    tran.Find("dieImg").gameObject.SetActive(true);
                }
            }
            else
            {
                tran.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
                tran.Find("name").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().enemyName;
                if (!GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().isEnemyBeing)
                {
                    tran.Find("dieImg").gameObject.SetActive(true);
                }
            }
        }
    }

    // 继续
    public void OnCotinueButton()
    {
        // 更改游戏状态
        StartPanel._instance.isGameOver = false;
        // GetInt yields 0 when the key is absent, so the first continue stores 1.
        int inCitySceneTimes = PlayerPrefs.GetInt("InCityMainScene");
        inCitySceneTimes = inCitySceneTimes + 1;
        PlayerPrefs.SetInt("InCityMainScene", inCitySceneTimes);
        SceneManager.LoadScene("MainScene");


    }
    #endregion


}
