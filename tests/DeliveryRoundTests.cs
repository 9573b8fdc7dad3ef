/*
 * Drives the MainScene delivery round through Game and checks what it shows and saves. It covers
 * the nickname, the colour and hat choice with wrap-around and locks, the round clock, live
 * ranking, the game-over panel with the best score, interstitial throttling, the settings kept in
 * save.json, and scene changes. Game.Start gives each run a fresh save directory unless keepSave
 * is set.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 送外卖一局：场景 MainScene
public class DeliveryRoundTests
{
    /// <summary>
    /// Material name on the "mesh" renderer, for example skin2 for the second colour.
    /// </summary>
    static string Mesh => Game.Get<SkinnedMeshRenderer>("mesh").material.name;

    [Fact]
    public void StartScreen_GivesANicknameAndShowsTheBestScore()
    {
        // The nickname must come from the name pool and is also written to save.json in the run's
        // fresh directory.
        Game.Start("MainScene", () => AllManager.topScore = 12);
        string name = AllManager.playerName;
        string show = Game.Show();
        Assert.Contains(name, AllManager.enemyNameArray);
        Assert.Contains("StartPanel/nameInput: [" + name + "]", show);
        Assert.Contains("StartPanel/nameText: " + name, show);
        Assert.Contains("StartPanel/topScore: 12", show);
        Assert.Contains(name, File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
    }

    [Fact]
    public void ColourChoice_DressesTheMeshAndSavesOnlyAnUnlockedColour()
    {
        // With capLockList[1] unlocked, the second colour is expected to be saved and to use up
        // interstitial flag 1.
        Game.Start("MainScene", () => { PlayerPrefs.SetInt("GGValSave", 1); AllManager.capLockList[1] = false; });
        Game.Do("set colorToggle isOn true", "click StartPanel OnRightSelectColorButton");
        Assert.Equal("skin2", Mesh);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinMaterIndex"));
        Assert.False(AdsManager.instance.isCanShowInsert_1);
        // The third colour is still locked, so it is only previewed with the lock shown, and
        // SkinMaterIndex reads 0.
        Game.Do("click StartPanel OnRightSelectColorButton");
        Assert.Equal("skin3", Mesh);
        Assert.Equal(0, PlayerPrefs.GetInt("SkinMaterIndex"));
        Assert.True(Game.Active("lockimg"));
    }

    [Fact]
    public void HatsAndColoursWrapAround_AndALockedHatShowsTheLockOnlyWithAds()
    {
        Game.Start("MainScene");
        // Stepping left from the first hat wraps to index 12; with GGValSave 0 no lock is shown.
        Game.Do("click StartPanel OnLeftSelectColorButton");
        Assert.False(Game.Active("lockimg"));

        // With ads on, the same wrap shows the lock and the unlock button and records 12 as the
        // hat being unlocked.
        Game.Start("MainScene", () => PlayerPrefs.SetInt("GGValSave", 2));
        Game.Do("click StartPanel OnLeftSelectColorButton");
        Assert.True(Game.Active("lockimg"));
        Assert.True(Game.Active("unLockSkin"));
        Assert.Equal(12, GoManager._instance.unlockingCapNum);
        Game.Do("click StartPanel OnRightSelectColorButton");
        Assert.False(Game.Active("lockimg"));

        // Colours wrap between skin10 and skin1 in both directions.
        Game.Do("set colorToggle isOn true", "click StartPanel OnLeftSelectColorButton");
        Assert.Equal("skin10", Mesh);
        Game.Do("click StartPanel OnRightSelectColorButton");
        Assert.Equal("skin1", Mesh);
    }

    [Fact]
    public void StartRound_RunsTheClockAndStartsTheNamedPlayer()
    {
        Game.Start("MainScene");
        // Two right steps preview the locked third colour; starting returns the mesh to skin1.
        Game.Do("set colorToggle isOn true", "click StartPanel OnRightSelectColorButton", "click StartPanel OnRightSelectColorButton");
        // The clock is expected to start at 60, so it reads 59 after one second.
        Game.Do("click StartPanel OnStartGameButton", "wait 1");
        Assert.False(Game.Active("StartPanel"));
        Assert.Equal("59", Game.Get<Text>("timer").text);
        Assert.Equal(AllManager.playerName, Game.Get<Text>("nameLabel").text);
        // 锁定的颜色只是预览，开始时穿回已解锁的皮肤
        Assert.Equal("skin1", Mesh);
    }

    [Fact]
    public void StartingWithTheLockShown_HintsAndStartsNothing()
    {
        // The right step lands on a locked hat with ads on, so start shows the hint for 3 seconds
        // and leaves the round unstarted.
        Game.Start("MainScene", () => PlayerPrefs.SetInt("GGValSave", 1));
        Game.Do("click StartPanel OnRightSelectColorButton", "click StartPanel OnStartGameButton");
        Assert.Equal("该道具还未解锁！", Game.Get<Text>("hint").text);
        Assert.True(Game.Active("hint"));
        Assert.True(Game.Active("StartPanel"));
        Assert.False(Game.Active("timer"));
        Game.Do("wait 3");
        Assert.False(Game.Active("hint"));
    }

    [Fact]
    public void LiveRanking_OrdersByTakeCountKeepingTiesAndShowsThePlayersPlace()
    {
        Game.Start("MainScene");
        // Expected order is enemy2 (5), then Waimai and enemy4 tied at 2 with Waimai first, then
        // enemy1 and enemy3 at 0; the player's place is 2.
        Game.Do("click StartPanel OnStartGameButton", "set enemy2 takeCount 5", "set enemy4 takeCount 2", "set Waimai takeCount 2", "wait 1");
        Assert.Equal(new[] { "enemy2", "Waimai", "enemy4", "enemy1", "enemy3" }, GoManager._instance.playerList.Select(t => t.name));
        string show = Game.Show();
        Assert.Contains("RankPanel/row1/rankCount: 5", show);
        Assert.Contains("RankPanel/row1/name: " + Game.Get<EnemyAI_Control>("enemy2").enemyName, show);
        Assert.Contains("RankPanel/this/ranking: 2", show);
        Assert.Contains("RankPanel/this/rankCount: 2", show);
        Assert.Contains("RankPanel/this/name: " + AllManager.playerName, show);
    }

    [Fact]
    public void RoundEnd_OpensTheRankedGameOverPanelAndKeepsTheBestScore()
    {
        Game.Start("MainScene", () => AllManager.topScore = 2);
        // After 61 seconds the 60-second round is over. enemy1 leads with 4 and is marked dead,
        // and the player's 3 beats topScore 2, becoming the new best score in memory and in
        // save.json.
        Game.Do("click StartPanel OnStartGameButton", "set enemy1 takeCount 4", "set enemy1 isEnemyBeing false", "set Waimai takeCount 3", "wait 61");
        Assert.True(StartPanel._instance.isGameOver);
        string show = Game.Show();
        Assert.Contains("row1/Itme1/takeCount: 4", show);
        Assert.Contains("row1/Itme1/dieImg: sprite die", show);
        Assert.Contains("row2/Itme2: sprite highlight", show);
        Assert.Contains("row2/Itme2/name: " + AllManager.playerName, show);
        Assert.DoesNotContain("row2/Itme2/dieImg", show);
        Assert.DoesNotContain("arrow", show);
        Assert.Equal(3, AllManager.topScore);
        Assert.Contains("\"topScore\":3", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
    }

    [Fact]
    public void EverySecondResult_ShowsAnInterstitialByGgValWithItsThrottle()
    {
        Game.Start("MainScene", () => PlayerPrefs.SetInt("GGValSave", 1));
        // The first result only raises inResultTimes to 1 and shows no interstitial.
        Game.Do("click StartPanel OnStartGameButton", "wait 61");
        Assert.Equal(1, UIManager.inResultTimes);
        Assert.DoesNotContain("展示插屏广告", Game.log.ToString());

        // Presetting the count to 1 makes this the second result, which shows the ad and resets
        // the count to 0.
        Game.Start("MainScene", () => { PlayerPrefs.SetInt("GGValSave", 1); UIManager.inResultTimes = 1; });
        Game.Do("click StartPanel OnStartGameButton", "wait 61");
        Assert.Equal(0, UIManager.inResultTimes);
        Assert.Contains("展示插屏广告", Game.log.ToString());
        Assert.False(AdsManager.instance.isCanShowInsert_1);
        // The flag is still false 78 seconds after the ad and true by 80 seconds.
        Game.Do("wait 78");
        Assert.False(AdsManager.instance.isCanShowInsert_1);
        Game.Do("wait 2");
        Assert.True(AdsManager.instance.isCanShowInsert_1);
    }

    [Fact]
    public void Continue_ClearsTheGameOverAndLoadsMainSceneAgain()
    {
        Game.Start("MainScene");
        Game.Do("click StartPanel OnStartGameButton", "wait 61");
        StartPanel ended = StartPanel._instance;
        // Continue clears isGameOver on the ended panel, sets InCityMainScene to 1 and reloads
        // MainScene with a new StartPanel.
        Game.Do("click GameOverPanel OnCotinueButton");
        Assert.False(ended.isGameOver);
        Assert.Equal(1, PlayerPrefs.GetInt("InCityMainScene"));
        Assert.Equal("MainScene", Engine.scene);
        Assert.NotSame(ended, StartPanel._instance);
        Assert.True(Game.Active("StartPanel"));
    }

    [Fact]
    public void Settings_SwitchMusicAndShakeAndKeepThemForTheNextRun()
    {
        Game.Start("MainScene", () => { AllManager.topScore = 7; AllManager.capLockList[3] = false; });
        Game.Do("click StartPanel OnSettingButton");
        Assert.True(Game.Get<AudioSource>("click").isPlaying);
        Assert.Contains("[广告] 请求插屏广告", Game.log.ToString());
        Assert.Contains("SettingPanel/audioToggle: on", Game.Show());
        // Turning audio off stops the music, and turning shake on logs a vibration.
        Game.Do("click SettingPanel OnAudioToggle false", "click SettingPanel OnShakeToggle true");
        Assert.False(Game.Get<AudioSource>("bgm").isPlaying);
        Assert.Contains("(手机震动)", Game.log.ToString());
        Game.Do("click SettingPanel OnShakeToggle false", "click SettingPanel OnColsePanelButton");
        Assert.False(Game.Active("SettingPanel"));

        // keepSave reuses the same directory; PlayerPrefs and AllManager are still reset, so
        // topScore 7, the hat unlock and both switches must come back from save.json.
        Game.Start("MainScene", keepSave: true);
        Game.Do("click StartPanel OnSettingButton");
        Assert.False(Game.Get<AudioSource>("click").isPlaying);
        string show = Game.Show();
        Assert.Contains("SettingPanel/audioToggle: off", show);
        Assert.Contains("SettingPanel/shakeToggle: off", show);
        Assert.Contains("SettingPanel/music2", show);
        Assert.DoesNotContain("SettingPanel/music1", show);
        Assert.Contains("bgm: paused", show);
        Assert.Equal(7, AllManager.topScore);
        Assert.False(AllManager.capLockList[3]);
    }

    [Fact]
    public void ReturnMainScene_LoadsTheHub()
    {
        Game.Start("MainScene");
        // OnReturnMainScene loads the play1 scene.
        Game.Do("click StartPanel OnReturnMainScene");
        Assert.Equal("play1", Engine.scene);
    }
}
