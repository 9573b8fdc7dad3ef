/*
 * Runs the start screen: it picks a nickname, lets the left and right buttons cycle a numbered hat
 * or skin selection, and launches the match. Start copies a random entry of
 * AllManager.enemyNameArray into AllManager.playerName, saves it, and then shows that name and
 * AllManager.topScore. The arrow buttons move playerCapNum and call SwitchTheHat, which reads
 * AllManager.capLockList to show or hide the lock image. When colorTogglel is on, the arrows also
 * change the player's material, store its index under the PlayerPrefs key "SkinMaterIndex" and may
 * trigger ads. OnStartGameButton refuses to start while the lock image is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
    #region Public property

    public static StartPanel _instance;

    /// <summary>
    /// 设置面板
    /// </summary>
    public GameObject settingPanel;
    /// <summary>
    /// 玩家
    /// </summary>
    public Transform player;

    public List<int> enemySkinIndexArr = new List<int>();

    public List<GameObject> arrIndicationArr = new List<GameObject>();

    #endregion

    #region private property

    private Player_Control playerCs;

    /// <summary>
    /// 昵称输入框
    /// </summary>
    public InputField nameInputFile;
    // 玩家昵称
    public Text nameText;

    public GameObject AdButton;
    public GameObject toggles;
    public GameObject stimulateUIs;
    public GameObject startAddPeo;


    public GameObject unLockSkin;
    /// <summary>
    /// 玩家当前颜色编号
    /// </summary>
    private int playerCapNum = 1;
    /// <summary>
    /// 开始游戏
    /// </summary>
    [HideInInspector]
    public bool isStartGame = false;
    /// <summary>
    /// 历史最高成绩
    /// </summary>
    public Text topScoreLabel;

    /// <summary>
    /// 是否切换颜色开关
    /// </summary>
    public Toggle colorTogglel;

    /// <summary>
    /// 是否可获取道具
    /// </summary>
    public Toggle capToggle;

    /// <summary>
    /// 是否解锁图片
    /// </summary>
    public Image lockimg;

    /// <summary>
    /// 解锁按钮
    /// </summary>
    public Button ulockButton;

    public Material[] skinMaterialArr;

    public bool isGameOver;
    #endregion

    #region 系统函数

    private void Awake()
    {
        Debug.Log("dbg-----------------01");
        _instance = this;

        Debug.Log("小弟人数" + player.transform.Find("PlayerChlidrens").childCount);

    }

    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so randomNum is a valid index
        // for any non-empty array.
        int randomNum = Random.Range(0, AllManager.enemyNameArray.Length);
        if (AllManager.enemyNameArray[randomNum] != null)
        {
            AllManager.playerName = AllManager.enemyNameArray[randomNum];
            GoManager._instance.SaveJson();
        }

        nameInputFile.text = AllManager.playerName + "";
        nameText.text = AllManager.playerName + "";



        // 玩家脚本
        playerCs = player.GetComponent<Player_Control>();

        topScoreLabel.text = AllManager.topScore + "";

        // When the lock image starts hidden, the unlock prompt is hidden with it.
        if (!lockimg.gameObject.activeSelf)
        {
            unLockSkin.SetActive(false);
        }
    }
    /// <summary>
    /// 设置开关
    /// </summary>
    public void OnSettingButton()
    {
        AudioManager._instance.ButtonAudio_Play(); // 按钮音效
        settingPanel.SetActive(true);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void OnStartGameButton()
    {
        AudioManager._instance.ButtonAudio_Play(); // 按钮音效

        enemySkinIndexArr.Clear();
        // GetInt returns 0 when the key has never been written. The list is reset and refilled
        // before the lock check, so it holds the saved index even when the start is refused.
        int skinIndex = PlayerPrefs.GetInt("SkinMaterIndex");
        Debug.Log("玩家皮肤ID" + skinIndex);
        enemySkinIndexArr.Add(skinIndex);



        // activeInHierarchy is false if any parent is inactive, so only a lock image that is
        // actually visible blocks the start.
        if (lockimg.gameObject.activeInHierarchy)
        {
            GoManager._instance.ShowHnit("该道具还未解锁！");
            return;
        }

        // 开始游戏
        isStartGame = true;
        AllManager.isGetCap = true;

        AllManager.selectCapNum = playerCapNum;

        UIManager._instance.timer.SetActive(true);
        UIManager._instance.StartTimer();

        playerCs.nameLabel.text = AllManager.playerName + "";
        this.player.GetComponent<Player_Control>().PalyerStart();

        this.gameObject.SetActive(false);

        GoManager._instance.SaveJson();
    }


    /// <summary>
    /// 换帽子
    /// </summary>
    /// <param name="index"></param>
    private void SwitchTheHat(int index)
    {
        // capLockList is indexed from 0, so hat 3 reads capLockList[2]. An unlocked entry hides
        // the lock image and the unlock prompt. A locked entry shows both and records its index in
        // GoManager.unlockingCapNum, but only when UIManager's ggVal is non-zero; otherwise the
        // previous lock display stays.
        if (!AllManager.capLockList[index - 1])
        {
            lockimg.gameObject.SetActive(false);
            unLockSkin.SetActive(false);
        }
        else
        {
            if (UIManager._instance.ggVal != 0)
            {
                GoManager._instance.unlockingCapNum = index - 1;
                lockimg.gameObject.SetActive(true);
                unLockSkin.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 向左切换当前颜色
    /// </summary>
    public void OnLeftSelectColorButton()
    {
        AudioManager._instance.ButtonAudio_Play(); // 按钮音效

        // With colorTogglel off, the selection wraps through 1 to 13 and only updates the lock
        // display. The material and the saved skin index are left unchanged.
        if (!colorTogglel.isOn)
        {
            if (this.playerCapNum == 1)
            {
                this.playerCapNum = 13;
            }
            else
            {
                this.playerCapNum = this.playerCapNum - 1;
            }

            SwitchTheHat(this.playerCapNum);
            return;
        }

        // With the toggle on, the range is 1 to 10. From 1 the left button wraps to 10; otherwise
        // it steps down, so 4 becomes 3.
        if (this.playerCapNum == 1)
        {
            this.playerCapNum = 10;
        }
        else
        {
            this.playerCapNum = this.playerCapNum - 1;
        }

        // 商城颜色 选择两个暂停一次
        if (this.playerCapNum % 2 == 0)
        {

            // Every even number reached calls the full-video ad. An interstitial is also shown for
            // the current ggVal, but only while that value's isCanShowInsert flag is true. The
            // flag is then cleared, and a coroutine sets it back: after 80 seconds for value 1, 30
            // seconds for value 2, and after a zero-second wait for value 3.
            AdsManager2.Instance.playFullVideoAds(this.gameObject, "", 6);

            if (UIManager._instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;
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
        }

        SwitchTheHat(this.playerCapNum);

        // The model's first child always previews the selected material, even when that entry is
        // locked. The material the player keeps and the saved SkinMaterIndex fall back to index 0
        // for a locked entry. For example, selecting 7 while capLockList[6] is true previews
        // material 6 but saves 0.
        player.gameObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = skinMaterialArr[playerCapNum - 1];

        if (!AllManager.capLockList[this.playerCapNum - 1])
        {
            playerCs.playerMaterial = skinMaterialArr[playerCapNum - 1];
            PlayerPrefs.SetInt("SkinMaterIndex", playerCapNum - 1);
        }
        else
        {
            playerCs.playerMaterial = skinMaterialArr[0];
            PlayerPrefs.SetInt("SkinMaterIndex", 0);
        }
    }

    /// <summary>
    /// These coroutines are started and stopped by their string names, so the method names must
    /// match those strings.
    /// </summary>
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0f);
        AdsManager.instance.isCanShowInsert_3 = true;
    }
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
    /// <summary>
    /// 向右切换当前颜色
    /// </summary>
    public void OnRightSelectColorButton()
    {
        AudioManager._instance.ButtonAudio_Play(); // 按钮音效

        // This mirrors the left button with the toggle off: 13 wraps to 1, and any other value
        // steps up.
        if (!colorTogglel.isOn)
        {
            if (this.playerCapNum == 13)
            {
                this.playerCapNum = 1;
            }
            else
            {
                this.playerCapNum = this.playerCapNum + 1;
            }

            SwitchTheHat(this.playerCapNum);
            return;
        }

        // With the toggle on, 10 wraps to 1. For example, 9 becomes 10, which is even and runs the
        // ad logic, which matches the left button's except that it passes 7 instead of 6.
        if (this.playerCapNum == 10)
        {
            this.playerCapNum = 1;
        }
        else
        {
            this.playerCapNum = this.playerCapNum + 1;
        }

        // 商城颜色 选择两个暂停一次
        if (this.playerCapNum % 2 == 0)
        {
            AdsManager2.Instance.playFullVideoAds(this.gameObject, "", 7);
            if (UIManager._instance.ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;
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
        }

        SwitchTheHat(this.playerCapNum);

        player.gameObject.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = skinMaterialArr[playerCapNum - 1];

        if (!AllManager.capLockList[this.playerCapNum - 1])
        {
            playerCs.playerMaterial = skinMaterialArr[playerCapNum - 1];
            PlayerPrefs.SetInt("SkinMaterIndex", playerCapNum - 1);
        }
        else
        {
            playerCs.playerMaterial = skinMaterialArr[0];
            PlayerPrefs.SetInt("SkinMaterIndex", 0);
        }
    }

    #endregion

    #region Mono函数

    public void ShowAdButton()
    {

    }

    public void OnReturnMainScene()
    {
        // Loads the scene by the name "play1", so a scene with that name must be included in the
        // build.
        SceneManager.LoadScene("play1");
    }

    #endregion
}
