/*
 * Runs the main scene's round clock. StartTimer starts the CountDown coroutine by name, which
 * shows the seconds left once a second from roundTime down. It then ranks the players, stores and
 * saves the delivery player's count when it beats AllManager.topScore, and shows the game-over
 * panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager _instance;
    // 结算次数，控制插屏广告
    public static int inResultTimes;

    // 广告开关（0：关闭）
    [HideInInspector]
    public int ggVal;

    // 倒计时
    public GameObject timer;
    // 一局的时长（秒）
    public int roundTime = 60;
    public GameObject gameOverPanel;

    private void Awake()
    {
        _instance = this;
        ggVal = PlayerPrefs.GetInt("GGValSave");
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    public void StartTimer()
    {
        StartCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        Text timerText = timer.GetComponent<Text>();
        // With roundTime 60 the text goes from 60 to 1, one second each, and reads 0 after 60
        // seconds. A roundTime of zero or less goes straight to the results.
        for (int time = roundTime; time > 0; time--)
        {
            timerText.text = time.ToString();
            yield return new WaitForSeconds(1f);
        }
        timerText.text = "0";

        // 结算：排名，记录最高成绩
        GoManager._instance.RankPlayers();
        Player_Control player = GameObject.Find("Waimai").GetComponent<Player_Control>();
        if (player.takeCount > AllManager.topScore)
        {
            AllManager.topScore = player.takeCount;
            GoManager._instance.SaveJson();
        }
        gameOverPanel.SetActive(true);
    }
}
