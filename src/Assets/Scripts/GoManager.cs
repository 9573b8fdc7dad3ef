/*
 * Keeps the main scene's list of the delivery player and the opponents. On each frame while
 * StartPanel reports a round running and not over, it ranks that list by delivery count and passes
 * it to RankPanel. Awake loads save.json into AllManager's static settings, and SaveJson writes
 * the same five values back, so a change in AllManager lasts across runs only after a SaveJson
 * call. It also shows a hint label for two seconds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GoManager : MonoBehaviour
{
    #region Public property

    public static GoManager _instance;

    // 本局玩家（外卖员和对手）
    public List<Transform> playerList = new List<Transform>();
    // 提示文字
    public Text hintLabel;

    [HideInInspector]
    public int unlockingCapNum;

    #endregion

    // 存档数据
    [System.Serializable]
    public class SaveData
    {
        public string playerName;
        public bool isAudio;
        public bool isShake;
        public int topScore;
        public List<bool> capLockList;
    }

    string SavePath => Path.Combine(Application.persistentDataPath, "save.json");

    #region 系统函数

    private void Awake()
    {
        _instance = this;

        // 读取存档
        if (File.Exists(SavePath))
        {
            // Without a file, AllManager keeps its current values. A key missing from the file
            // leaves that field's default, so capLockList would be null.
            SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
            AllManager.playerName = data.playerName;
            AllManager.isAudio = data.isAudio;
            AllManager.isShake = data.isShake;
            AllManager.topScore = data.topScore;
            AllManager.capLockList = data.capLockList;
        }
    }

    private void Update()
    {
        // 游戏进行中实时排名
        if (StartPanel._instance.isStartGame && !StartPanel._instance.isGameOver)
        {
            RankPanel._instance.UpdateRankPanel(playerList, RankPlayers());
        }
    }

    #endregion

    #region Mono函数

    /// <summary>
    /// 按送单数从高到低排名，返回玩家名次
    /// </summary>
    public int RankPlayers()
    {
        // The sort is stable, so ties keep their earlier order. With every count at zero, Waimai
        // stays first and the call returns 1.
        playerList = playerList.OrderByDescending(TakeCount).ToList();
        // FindIndex gives -1 when no entry carries Player_Control, so the rank is then 0.
        return playerList.FindIndex(t => t.GetComponent<Player_Control>() != null) + 1;
    }

    private static int TakeCount(Transform t)
    {
        Player_Control player = t.GetComponent<Player_Control>();
        // An entry without Player_Control must carry EnemyAI_Control.
        return player != null ? player.takeCount : t.GetComponent<EnemyAI_Control>().takeCount;
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveJson()
    {
        SaveData data = new SaveData
        {
            playerName = AllManager.playerName,
            isAudio = AllManager.isAudio,
            isShake = AllManager.isShake,
            topScore = AllManager.topScore,
            capLockList = AllManager.capLockList
        };
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// 显示提示，几秒后隐藏
    /// </summary>
    public void ShowHnit(string text)
    {
        hintLabel.text = text;
        hintLabel.gameObject.SetActive(true);
        // A second hint shown within the two seconds is hidden by the first call's timer.
        Invoke("HideHint", 2f);
    }

    private void HideHint()
    {
        hintLabel.gameObject.SetActive(false);
    }

    // 插屏广告
    public void ShowInertAd(int index)
    {
        AdsManager.instance.CommonInsertAdsShow();
    }

    #endregion
}
