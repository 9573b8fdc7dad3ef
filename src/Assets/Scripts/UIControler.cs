/*
 * Drives the main-menu and match-start UI of a runner game: it restores saved settings, picks the
 * map, lets the player browse locked skins and heads, and spawns enemies when a match starts.
 * Awake and Start read PlayerPrefs and apply the sound, map, name and skin. Update keeps the mute
 * state and an interstitial-ad counter in sync every frame. A skin or head change goes through
 * setPlayerSkin, and a locked choice asks for a rewarded video whose callback (adsFunc or
 * adsFunc2) marks that index as unlocked. startGame then starts a repeating Timer countdown, which
 * ends in StartAction spawning eight named enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControler : MonoBehaviour
{
    public CameraManager cameraManager;
    public GameObject mainPanel;
    public GameObject resultPanel;
    /// <summary>
    /// Static handle to the latest instance, assigned in Awake so other scripts can reach this UI.
    /// </summary>
    public static UIControler instence;
    public Transform enemyPoint;
    /// <summary>
    /// Only declared here; no member below reads it.
    /// </summary>
    public Material[] arr;//装饰的图片
    /// <summary>
    /// Index into the ten colour textures (0..9), stepped by setPlayerSkin when skinTypeNum is 1.
    /// </summary>
    int skinCount = 0;

    //声音开关
    public GameObject sound1;
    /// <summary>
    /// sound1 being active means sound is on; Update reads only sound1, so the two objects must be
    /// toggled as a pair.
    /// </summary>
    public GameObject sound2;
    //播放声音标记
    public int PlayAudio = 1;

    [HideInInspector]
    public PlayerControler player;
    //时间
    public Text TimerLabel;
    /// <summary>
    /// Countdown value shown in TimerLabel; startGame and Timer reset it to 3.
    /// </summary>
    int timer = 3;
    public GameObject Hint;
    [HideInInspector]
    public bool isPause = true;
    [HideInInspector]
    public int sceneType = 0;
    /// <summary>
    /// Counts setPlayerSkin calls so an interstitial is tried on every second browse.
    /// </summary>
    int skinCountBtCount = 0;
    [HideInInspector]
    public static int customsNum = 0;
    /// <summary>
    /// Number of maps; Awake wraps customsNum to 0 when it reaches this.
    /// </summary>
    int mapCount = 3;
    /// <summary>
    /// 1 browses colour textures, 2 browses head prefabs; set by the two toggle handlers.
    /// </summary>
    int skinTypeNum = 1;
    [HideInInspector]
    public static int inResultPanel = 0;
    //关卡景物
    public Transform maps;
    //敌人组合体
    public GameObject enemys;

    public GameObject failPanel;
    public AudioSource bgm;
    public AudioSource click;
    //聚力按钮
    public GameObject jlStartButton;
    public GameObject jlAddLvButton;
    public GameObject jlcolorButton;
    public GameObject jlSkinButton;
    public Transform startButton;

    public InputField inputField;
    public Text nameText;

    public GameObject gamePanel;
    public GameObject stuggleImg;
    public Transform headParent;

    public GameObject yanwuRight;
    public GameObject yanwuLeft;

    /// <summary>
    /// Index into the thirteen head prefabs (0..12); 0 means no head is attached.
    /// </summary>
    int skinCount2 = 0;

    //限制显示插屏广告
    int inMainSceneTimes;
    /// <summary>
    /// Ad mode from "GGValSave": 0 disables the extra ad buttons, and 1, 2 or 3 pick which
    /// interstitial cooldown slot is used.
    /// </summary>
    public int ggVal = 0;

    public Toggle skinToggle;
    public Toggle colorToggle;

    public GameObject lockImg;

    /// <summary>
    /// Gates InvokeRepeating in startGame; backClick clears it.
    /// </summary>
    bool isOne = true;

    private void Awake()
    {
        instence = this;
        // A nonzero ad mode preloads a rewarded video before any button can request one.
        ggVal = PlayerPrefs.GetInt("GGValSave");
        if (ggVal != 0)
        {
            AdsManager.instance.PreLoadVideo();
        }
        if (PlayerPrefs.HasKey("audioSource"))
        {
            PlayAudio = PlayerPrefs.GetInt("audioSource");
            if (PlayAudio == 1)
            {
                sound1.SetActive(true);
                sound2.SetActive(false);
            }
            else
            {
                sound2.SetActive(true);
                sound1.SetActive(false);
            }
        }
        if (PlayerPrefs.HasKey("customsNum"))
        {
            customsNum = PlayerPrefs.GetInt("customsNum");
        }
        // Example: a saved value of 3 with mapCount 3 wraps to map 0.
        if (customsNum >= mapCount)
        {
            customsNum = 0;
        }
        // Exactly one map child stays active, the one matching customsNum.
        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == customsNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    void Start()
    {
        // Counts main-scene entries across runs; Update shows an interstitial once this reaches 3.
        inMainSceneTimes = PlayerPrefs.GetInt("InRunMainScene");
        inMainSceneTimes++;
        PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
        player = GameObject.Find("player").GetComponent<PlayerControler>();
        SetJlButton();
        if (PlayerPrefs.HasKey("playerName"))
        {
            // The random name replaces the saved one only when a "playerName" key already exists,
            // and a null array entry leaves the saved name unchanged.
            int nameRandom = UnityEngine.Random.Range(0, AllManager.enemyNameArray.Length);
            if (AllManager.enemyNameArray[nameRandom] != null)
            {
                PlayerPrefs.SetString("playerName", AllManager.enemyNameArray[nameRandom]);
            }

            SDKManager._instance.playerName = PlayerPrefs.GetString("playerName");
        }

        inputField.text = SDKManager._instance.playerName;
        nameText.text = SDKManager._instance.playerName;

        yanwuRight.SetActive(false);
        yanwuLeft.SetActive(false);

        //设置玩家装饰皮肤
        int skinIndex = PlayerPrefs.GetInt("SkinIndex");
        // Texture files are numbered from 1, so SkinIndex 0 loads "man1" and SkinIndex 9 loads
        // "man10".
        PlayerControler.instence.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (skinIndex + 1));
    }
    public void SetJlButton()
    {
        // With ads off, both ad buttons are hidden and the start button is moved to x = 0 so it
        // sits alone.
        if (PlayerPrefs.GetInt("GGValSave") == 0)
        {
            jlStartButton.SetActive(false);
            jlAddLvButton.SetActive(false);
            Vector3 startPos = startButton.localPosition;
            startPos.x = 0;
            startButton.localPosition = startPos;
        }
        else
        {
            jlStartButton.SetActive(true);
            jlAddLvButton.SetActive(true);
        }
    }
    
    void Update()
    {
        // Runs every frame, so the mute flags and the saved "audioSource" value always follow
        // whichever sound object is active.
        if (sound1.activeSelf)
        {
            bgm.mute = false;
            click.mute = false;
            PlayerPrefs.SetInt("audioSource", 1);
        }
        else
        {
            bgm.mute = true;
            click.mute = true;
            PlayerPrefs.SetInt("audioSource", 0);
        }

        // Only the slot matching ggVal fires, and only if its cooldown flag is set; the counter
        // then goes back to 0 whether or not an ad was shown.
        if (inMainSceneTimes >= 3)
        {
            if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_1 = false;
                StartCoroutine(ResetTimeGG1());
            }
            if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_2 = false;
                StartCoroutine(ResetTimeGG2());
            }
            if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
            {
                Debug.Log("展示插屏广告");
                AdsManager.instance.CommonInsertAdsShow();
                AdsManager.instance.isCanShowInsert_3 = false;
                StartCoroutine(ResetTime());
            }
            inMainSceneTimes = 0;
            PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
        }
        else if (inMainSceneTimes >= 3)
        {
            inMainSceneTimes = 0;
            PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
        }
        //PC适配逻辑
        if (mainPanel.activeSelf)
        {
            // Escape on the main panel loads scene "play1".
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                //返回按钮
                SceneManager.LoadScene("play1");
            }
        }
    }

    /// <summary>
    /// Switches to colour browsing; a step of 0 reapplies the current skinCount without moving it.
    /// </summary>
    public void colorToggleClick(bool ison)
    {
        if (ison)
        {
            skinTypeNum = 1;
            setPlayerSkin(0);
        }
    }
    public void skinToggleClick(bool ison)
    {
        if (ison)
        {
            skinTypeNum = 2;
            setPlayerSkin(0);
        }
    }
    /// <summary>
    /// i is the step, for example -1 or +1 from arrow buttons, or 0 to refresh. The result is
    /// previewed even when the choice is locked. Lock state is read from the SDKManager unlock
    /// strings, where the character 'j' at an index means unlocked.
    /// </summary>
    public void setPlayerSkin(int i)
    {
        Debug.Log("dbg-----------------04");
        if (skinTypeNum == 1)
        {
            skinCount += i;
            skinCountBtCount++;
            // Even counts try an interstitial, so calls 2, 4, 6 … each get one chance, still
            // subject to the cooldown flags.
            if (skinCountBtCount % 2 == 0)
            {
                if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine(ResetTimeGG1());
                }
                if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine(ResetTimeGG2());
                }
                if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    StartCoroutine(ResetTime());
                }
            }
            // Wraps both ways: 0 stepped by -1 becomes 9, and 9 stepped by +1 becomes 0.
            if (skinCount < 0)
            {
                skinCount = 9;
            }
            if (skinCount > 9)
            {
                skinCount = 0;
            }

            // A locked texture saves SkinIndex 0, so the locked preview is not what Start restores
            // next launch. It also requests a rewarded video whose success callback is adsFunc.
            if (SDKManager._instance.textureUnLockStr[skinCount] != 'j')
            {
                lockImg.SetActive(true);
                PlayerPrefs.SetInt("SkinIndex", 0);
                AdsManager2.Instance.playVideoAds(gameObject, "adsFunc", AdsManager2.VIDEO_TYPE_INDEX.VIDEO_INDEX0);
            }
            else
            {
                lockImg.SetActive(false);
                PlayerPrefs.SetInt("SkinIndex", skinCount);
            }
            // Applied after the lock check, so a locked texture is still shown on the player
            // together with lockImg.
            PlayerControler.instence.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (skinCount + 1));
        }
        else if (skinTypeNum == 2)
        {
            skinCountBtCount++;
            if (skinCountBtCount % 2 == 0)
            {
                if (ggVal == 1 && AdsManager.instance.isCanShowInsert_1)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_1 = false;
                    StartCoroutine(ResetTimeGG1());
                }
                if (ggVal == 2 && AdsManager.instance.isCanShowInsert_2)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_2 = false;
                    StartCoroutine(ResetTimeGG2());
                }
                if (ggVal == 3 && AdsManager.instance.isCanShowInsert_3)
                {
                    Debug.Log("展示插屏广告");
                    AdsManager.instance.CommonInsertAdsShow();
                    AdsManager.instance.isCanShowInsert_3 = false;
                    StartCoroutine(ResetTime());
                }
            }
            // Wraps over 0..12: 12 stepped by +1 becomes 0, and 0 stepped by -1 becomes 12.
            skinCount2 += i;
            if (skinCount2 < 0)
            {
                skinCount2 = 12;
            }
            if (skinCount2 > 12)
            {
                skinCount2 = 0;
            }

            if (SDKManager._instance.skinUnLockStr[skinCount2] != 'j')
            {
                lockImg.SetActive(true);
                AdsManager2.Instance.playVideoAds(gameObject, "adsFunc2", AdsManager2.VIDEO_TYPE_INDEX.VIDEO_INDEX1);
            }
            else
            {
                lockImg.SetActive(false);
            }

            // Prefabs are numbered from 1, so skinCount2 3 loads "head_4".
            GameObject headPrefab = Resources.Load("head/head_" + (skinCount2 + 1)) as GameObject;
            // Removes the previous head before a new one is added; only child 0 is destroyed.
            if (headParent.childCount > 0)
            {
                Destroy(headParent.GetChild(0).gameObject);
            }
            // Index 0 loads its prefab but never instantiates it, which leaves the player with no
            // head.
            if (skinCount2 > 0)
            {
                GameObject head = Instantiate(headPrefab);
                head.transform.SetParent(headParent);
                head.transform.localPosition = new Vector3(0, 0.25f, 0);
                head.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Slot 3 cooldown is zero seconds, so the flag is back right after the yield.
    /// </summary>
    IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0);
        AdsManager.instance.isCanShowInsert_3 = true;
    }
    /// <summary>
    /// Slot 1 cooldown: 80 seconds before another interstitial may show.
    /// </summary>
    IEnumerator ResetTimeGG1()
    {
        yield return new WaitForSeconds(80);
        AdsManager.instance.isCanShowInsert_1 = true;
    }
    /// <summary>
    /// Slot 2 cooldown: 30 seconds.
    /// </summary>
    IEnumerator ResetTimeGG2()
    {
        yield return new WaitForSeconds(30);
        AdsManager.instance.isCanShowInsert_2 = true;
    }

    public void startGame(int i)
    {
        Debug.Log("dbg-----------------05");
        // lockImg still being visible means the current choice is locked. Starting is refused and
        // the rewarded video is requested again, with the callback matching the browse mode.
        if (lockImg.activeInHierarchy)
        {
            Manager._instance.ShowPopupHint("请先解锁该皮肤");
            AdsManager2.Instance.playVideoAds(gameObject, skinTypeNum == 1 ? "adsFunc" : "adsFunc2", AdsManager2.VIDEO_TYPE_INDEX.VIDEO_INDEX2);
        }
        else
        {
            Debug.Log("dbg-----------------06");
            SDKManager._instance.playerName = PlayerPrefs.GetString("playerName");
            player.nameLabel.text = SDKManager._instance.playerName;

            cameraManager.PlayStartAnim();
            mainPanel.SetActive(false);
            TimerLabel.gameObject.SetActive(true);
            Hint.SetActive(true);
            timer = 3;
            TimerLabel.text = timer.ToString();
            isPause = true;
            // Timer first runs 1 second after this and then every second.
            if (isOne)
            {
                InvokeRepeating("Timer", 1, 1);
            }
        }
    }

    public void OnWdButtonClick()
    {
        Debug.Log("dbg-----------------07");
        AdsManager.instance.UnCommonvideoAdsShow(1);
    }

    /// <summary>
    /// The string argument is ignored; it only turns invincibility on so that StartAction shows the
    /// effect and schedules its end.
    /// </summary>
    public void InvincivbleCall(string str)
    {
        player.isInvincible = true;
        print("开启无敌模式");
    }

    public void OnAddLevelClick()
    {
        Debug.Log("dbg-----------------08");
        AdsManager.instance.UnCommonvideoAdsShow(2);
    }

    /// <summary>
    /// Called by Timer when the countdown finishes. It clears isPause, starts the player running,
    /// and spawns eight enemies at random spots whose range depends on the map.
    /// </summary>
    public void StartAction()
    {
        gamePanel.SetActive(true);
        yanwuRight.SetActive(true);
        yanwuLeft.SetActive(true);

        if (player.isInvincible == true)
        {
            player.wdEffect.SetActive(true);
            // Invincibility lasts 20 seconds from the start of the match.
            Invoke("CloseInvincible", 20);
        }
        isPause = false;
        //玩家开始跑步
        PlayerControler.instence.setPlayerAnim();
        GameObject enemyObj = Resources.Load<GameObject>("Prefab/Player/enemy/enemy");
        // A fresh array of eight entries; any customsNum other than 0, 1 or 2 leaves every
        // position at the origin.
        Manager._instance.enemyPosList1 = new Vector3[8];
        if (customsNum == 0)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                // The integer Range excludes its max, so x is a whole number from -17 to 16 and z
                // from -8 to 2.
                float x = UnityEngine.Random.Range(-17, 17);
                float z = UnityEngine.Random.Range(-8, 3);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        else if (customsNum == 1)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = UnityEngine.Random.Range(-7, 8);
                // x is a whole number from -7 to 7, while z uses the float overload over -5.5 to
                // 11.
                float z = UnityEngine.Random.Range(-5.5f, 11f);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        else if (customsNum == 2)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = UnityEngine.Random.Range(-15, 16);
                float z = UnityEngine.Random.Range(-7f, 8f);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        List<string> usedNames = new List<string>();
        for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
        {
            GameObject clone = Instantiate(enemyObj);
            clone.transform.SetParent(enemys.transform);
            clone.transform.localPosition = Manager._instance.enemyPosList1[i];
            EnemyControl enemyControl = clone.GetComponent<EnemyControl>();
            // The point is placed at the raw vector in world space, while the enemy uses it as a
            // local position under enemys.
            enemyControl.pointTran = Instantiate(enemyPoint, Manager._instance.enemyPosList1[i], Quaternion.identity).transform;
            // The integer Range(1, 11) gives 1..10, one of the ten enemy textures.
            clone.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + UnityEngine.Random.Range(1, 11));
            bool isUnique = true;

            int nameIndex = UnityEngine.Random.Range(0, SDKManager._instance.enemyNameArray.Length);
            //防止出现重名
            do
            {
                isUnique = true;
                for (var j = 0; j < usedNames.Count; j++)
                {
                    if (usedNames[j].Equals(SDKManager._instance.enemyNameArray[nameIndex]))
                    {
                        isUnique = false;
                        nameIndex = UnityEngine.Random.Range(0, SDKManager._instance.enemyNameArray.Length);
                        break;
                    }
                }
            } while (!isUnique);
            usedNames.Add(SDKManager._instance.enemyNameArray[nameIndex]);
            enemyControl.nameLabel.text = SDKManager._instance.enemyNameArray[nameIndex];
        }
        Manager._instance.isPlay = true;
        // Enemy count equals the array length, 8.
        Manager._instance.enemyNum = Manager._instance.enemyPosList1.Length;
    }

    public void CloseInvincible()
    {
        player.wdEffect.SetActive(false);
        player.isInvincible = false;
    }
    /// <summary>
    /// Example sequence from 3: calls show 2, 1, 0, and the next call with isPause still set starts
    /// the match and resets the label to 3. Once StartAction clears isPause, later calls take the
    /// else branch and keep decrementing.
    /// </summary>
    public void Timer()
    {
        if (timer==0&&isPause)
        {
            TimerLabel.gameObject.SetActive(false);
            Hint.SetActive(false);
            StartAction();
            timer = 3;
            TimerLabel.text = timer.ToString();
        }
        else
        {
            timer--;
            TimerLabel.text = timer.ToString();
        }
    }
    //数据恢复
    public void backClick()
    {
        // Clearing this stops startGame from scheduling another Timer repeat.
        isOne = false;

        // Uses greater-than, so a value equal to mapCount is not wrapped here.
        if (customsNum > mapCount)
        {
            customsNum = 0;
        }
        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == customsNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
        resultPanel.SetActive(false);
        mainPanel.SetActive(true);

        //返回主界面
        SceneManager.LoadScene("play");
        inMainSceneTimes++;
        PlayerPrefs.SetInt("InRunMainScene", inMainSceneTimes);
    }
    //快速结束时显示结果面板
    public void setResult1()
    {
        resultPanel.SetActive(true);
    }
    //全灭结束时显示结果面板
    public void setResult()
    {
        resultPanel.SetActive(true);
        // Ends play, and sets the "isrun" parameter to 10 on the player's animator.
        Manager._instance.isPlay = false;
        PlayerControler.instence.animator.SetInteger("isrun", 10);
    }
    public void setSound()
    {
        click.Play();
    }
    /// <summary>
    /// Rewarded-video callback for a colour texture. Success replaces the character at the current
    /// skinCount with 'j', keeping the string length, then saves the string and hides the lock. It
    /// uses skinCount at callback time, so the index shown when the ad ends is the one unlocked.
    /// </summary>
    public void adsFunc(SendInfo info)
    {
        if (info.isScucc)
        {
            SDKManager._instance.textureUnLockStr = SDKManager._instance.textureUnLockStr.Remove(skinCount, 1).Insert(skinCount, "j");
            PlayerPrefs.SetString("textureUnLockStr", SDKManager._instance.textureUnLockStr);
            lockImg.SetActive(false);
        }
    }
    /// <summary>
    /// Same as adsFunc, but for head prefabs: it writes 'j' at skinCount2 in skinUnLockStr and
    /// saves it under "skinUnLockStr".
    /// </summary>
    public void adsFunc2(SendInfo info)
    {
        if (info.isScucc)
        {
            SDKManager._instance.skinUnLockStr = SDKManager._instance.skinUnLockStr.Remove(skinCount2, 1).Insert(skinCount2, "j");
            PlayerPrefs.SetString("skinUnLockStr", SDKManager._instance.skinUnLockStr);
            lockImg.SetActive(false);
        }
    }
}
