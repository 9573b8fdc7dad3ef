/*
 * Drives the play scene through Game and checks what the level shows and saves. It covers map,
 * sound and skin taken from PlayerPrefs; stepping through skins with wrap-around and video
 * unlocks; the countdown and enemy spawn; invincibility; the struggle meter; results; sound;
 * interstitial throttling; and navigation. Each test begins with Game.Start, which resets shared
 * state, so a test can set PlayerPrefs in its before action and read ad requests back from
 * Game.log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 追逐关卡：场景 play
public class ChaseLevelTests
{
    /// <summary>
    /// Evaluated at each use, so it reads the instance of the most recently started scene.
    /// </summary>
    static PlayerControler Player => PlayerControler.instence;

    [Fact]
    public void LevelStart_ShowsTheSavedMapSoundNameAndSkin()
    {
        // customsNum 1 should pick map2, audioSource 0 should show sound2 instead of sound1, and
        // SkinIndex 4 should dress the body in man5.
        Game.Start("play", () => { PlayerPrefs.SetInt("customsNum", 1); PlayerPrefs.SetInt("audioSource", 0); PlayerPrefs.SetInt("SkinIndex", 4); });
        Assert.Equal(new[] { false, true, false }, new[] { "map1", "map2", "map3" }.Select(Game.Active));
        Assert.True(Game.Active("sound2"));
        Assert.False(Game.Active("sound1"));
        Assert.False(Game.Active("jlStartButton"));
        // GGValSave is unset here, so it reads 0, and the start button stays centred.
        Assert.Equal(0, Game.Get<Transform>("startButton").localPosition.x);
        string name = PlayerPrefs.GetString("playerName");
        Assert.Equal(name, Game.Get<InputField>("inputField").text);
        Assert.Equal(name, Game.Get<Text>("nameText").text);
        Assert.Equal("man5", Game.Texture("Sphere001"));
        Assert.Equal(1, PlayerPrefs.GetInt("InRunMainScene"));
    }

    /// <summary>
    /// customsNum 3 is expected to fall back to map1, and any nonzero GGValSave shows the ad button
    /// and shifts the start button to -150.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "map1")]
    [InlineData(2, 0, "map3")]
    [InlineData(3, 1, "map1")]
    public void LevelStart_ShowsOnlyTheSavedMapAndTheAdButtonsWithAds(int customsNum, int ggVal, string map)
    {
        Game.Start("play", () => { PlayerPrefs.SetInt("customsNum", customsNum); PlayerPrefs.SetInt("GGValSave", ggVal); });
        Assert.Equal(new[] { map }, new[] { "map1", "map2", "map3" }.Where(Game.Active));
        Assert.Equal(ggVal != 0, Game.Active("jlAddLvButton"));
        Assert.Equal(ggVal != 0 ? -150 : 0, Game.Get<Transform>("startButton").localPosition.x);
    }

    [Fact]
    public void SkinChoice_WrapsTexturesAndHeadsAndLocksTheLockedOnes()
    {
        // Only places 0 and 1 hold 'j', so textures man1 and man2 are unlocked.
        Game.Start("play", () => PlayerPrefs.SetString("textureUnLockStr", "jjbcdefghi"));
        // Stepping -1 from index 0 wraps to index 9 (man10), whose 'i' is locked, so the lock
        // shows and a VIDEO_INDEX0 video is requested.
        Game.Do("click UIControler setPlayerSkin -1");
        Assert.Equal("man10", Game.Texture("Sphere001"));
        Assert.True(Game.Active("lockImg"));
        Assert.Contains("[广告] 请求激励视频 VIDEO_INDEX0", Game.log.ToString());
        Game.Do("click UIControler setPlayerSkin 1");
        Assert.Equal("man1", Game.Texture("Sphere001"));
        Assert.False(Game.Active("lockImg"));
        // This step reaches index 1, which is unlocked, so it is saved as SkinIndex 1.
        Game.Do("click UIControler setPlayerSkin 1");
        Assert.Equal(1, PlayerPrefs.GetInt("SkinIndex"));

        Transform heads = Game.Get<Transform>("headParent");
        // In head mode nothing is attached until a step is made; -1 from 0 wraps to index 12,
        // head_13.
        Game.Do("click UIControler skinToggleClick true");
        Assert.Equal(0, heads.childCount);
        Game.Do("click UIControler setPlayerSkin -1");
        Assert.Equal("head_13(Clone)", heads.GetChild(0).name);
        Assert.True(Game.Active("lockImg"));
        Game.Do("click UIControler setPlayerSkin -1");
        // The second step replaces the head rather than adding one, leaving a single child.
        Assert.Equal(new[] { "head_12(Clone)" }, Enumerable.Range(0, heads.childCount).Select(i => heads.GetChild(i).name));
        // Going back to colour mode clears the heads and shows man2 again, the texture index left
        // at 1 while heads were stepped.
        Game.Do("click UIControler setPlayerSkin 2", "click UIControler colorToggleClick true");
        Assert.Equal(0, heads.childCount);
        Assert.Equal("man2", Game.Texture("Sphere001"));
    }

    [Fact]
    public void WatchedVideo_UnlocksJustThatPlace()
    {
        // Every place except 0 is locked, so both unlocks below must write 'j' at exactly one
        // position.
        Game.Start("play", () => { PlayerPrefs.SetString("textureUnLockStr", "jaaaaaaaaa"); PlayerPrefs.SetString("skinUnLockStr", "jaaaaaaaaaaaa"); });
        AdsManager2.Instance.videoWatched = true;
        // A step of 2 from index 0 lands on index 2, which the watched video turns to 'j' both in
        // memory and in PlayerPrefs.
        Game.Do("click UIControler setPlayerSkin 2");
        Assert.Equal("jajaaaaaaa", SDKManager._instance.textureUnLockStr);
        Assert.Equal("jajaaaaaaa", PlayerPrefs.GetString("textureUnLockStr"));
        Assert.False(Game.Active("lockImg"));
        // In head mode a step of 3 from index 0 unlocks place 3 of the skin string.
        Game.Do("click UIControler skinToggleClick true", "click UIControler setPlayerSkin 3");
        Assert.Equal("jaajaaaaaaaaa", PlayerPrefs.GetString("skinUnLockStr"));
        Assert.False(Game.Active("lockImg"));
    }

    [Fact]
    public void UnwatchedVideo_UnlocksNothing()
    {
        // Without a watched video the default string stays in memory only, and index 2 stays
        // locked.
        Game.Start("play");
        Game.Do("click UIControler setPlayerSkin 2");
        Assert.Equal("jabcdefghi", SDKManager._instance.textureUnLockStr);
        Assert.False(PlayerPrefs.HasKey("textureUnLockStr"));
        Assert.True(Game.Active("lockImg"));
    }

    [Fact]
    public void StartLevel_CountsDownAndSendsEightEnemiesWithNamesAndTexturesOfTheirOwn()
    {
        // With the pool cut to eight names, eight distinct labels mean each name is used exactly
        // once.
        Game.Start("play", () => AllManager.enemyNameArray = AllManager.enemyNameArray.Take(8).ToArray());
        Game.Do("click UIControler startGame 0");
        Assert.Equal("CameraStart", Game.Get<Animator>("Main Camera").state);
        Assert.False(Game.Active("mainPanel"));
        Assert.Equal("3", Game.Get<Text>("TimerLabel").text);
        Assert.True(Game.Active("Hint"));
        // After 3 seconds the countdown reads 0 but no enemy exists yet; the spawn and the switch
        // to the game panel come one second later.
        Game.Do("wait 3");
        Assert.Equal("0", Game.Get<Text>("TimerLabel").text);
        Assert.Equal(0, Game.Get<Transform>("enemys").childCount);
        Game.Do("wait 1");
        Assert.False(Game.Active("TimerLabel"));
        Assert.True(Game.Active("gamePanel") && Game.Active("yanwuLeft") && Game.Active("yanwuRight"));
        Assert.Equal(1, Player.animator.GetInteger("isrun"));
        Transform enemys = Game.Get<Transform>("enemys");
        var enemies = Enumerable.Range(0, enemys.childCount).Select(i => enemys.GetChild(i)).ToList();
        Assert.Equal(8, enemies.Count);
        Assert.Equal(8, enemies.Select(e => e.GetComponent<EnemyControl>().nameLabel.text).Distinct().Count());
        Assert.Equal(8, enemies.Select(e => e.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0]).Distinct().Count());
        // Every spawn x must lie between -17 and 16.
        Assert.All(enemies, e => Assert.InRange(e.localPosition.x, -17, 16));
        Assert.True(Manager._instance.isPlay);
        Assert.Equal(8, Manager._instance.enemyNum);
    }

    [Fact]
    public void StartingWithALockedSkin_HintsAndAsksForAVideo()
    {
        Game.Start("play");
        // Index 1 is 'a' in the default string, so starting asks for a VIDEO_INDEX2 video and
        // shows the unlock hint instead of starting.
        Game.Do("click UIControler setPlayerSkin 1", "click UIControler startGame 0");
        Assert.Equal("请先解锁该皮肤", Game.Get<Text>("hint").text);
        Assert.Contains("[广告] 请求激励视频 VIDEO_INDEX2", Game.log.ToString());
        // Five seconds later the main panel is active and no enemy has been spawned.
        Game.Do("wait 5");
        Assert.True(Game.Active("mainPanel"));
        Assert.Equal(0, Game.Get<Transform>("enemys").childCount);
        AdsManager2.Instance.videoWatched = true;
        // With a watched video, the same start unlocks place 1, giving "jjbcdefghi".
        Game.Do("click UIControler startGame 0");
        Assert.Equal("jjbcdefghi", SDKManager._instance.textureUnLockStr);
        Assert.False(Game.Active("lockImg"));
    }

    [Fact]
    public void Invincibility_IsShownFromTheStartForTwentySeconds()
    {
        Game.Start("play");
        // The two buttons request rewarded videos with indexes 1 and 2.
        Game.Do("click UIControler OnWdButtonClick", "click UIControler OnAddLevelClick");
        Assert.Contains("[广告] 请求激励视频 1", Game.log.ToString());
        Assert.Contains("[广告] 请求激励视频 2", Game.log.ToString());
        // Invincibility is granted before the level starts; the 4-second countdown then runs
        // before play begins.
        Game.Do("click UIControler InvincivbleCall watched", "click UIControler startGame 0", "wait 4");
        Assert.True(Game.Active("wdEffect"));
        // At 23.9 seconds after the start the player is still invincible, and at 24.1 seconds it
        // has ended, so the 20 seconds are counted from the end of the countdown, not from the
        // grant.
        Game.Do("wait 19.9");
        Assert.True(Player.isInvincible);
        Game.Do("wait 0.2");
        Assert.False(Game.Active("wdEffect"));
        Assert.False(Player.isInvincible);
    }

    [Fact]
    public void Struggle_ThreeTapsBreakFree()
    {
        Game.Start("play");
        Game.Do("click StrugglePanel SetActive true", "tap", "tap");
        // After two taps the fill is expected to be 0.92, compared to three decimals.
        Assert.Equal(0.92f, Game.Get<Image>("StrugglePanel").fillAmount, 3);
        Game.Do("tap");
        Assert.True(Player.isMustGetOut);
        Assert.False(Player.isFail);
        Assert.False(Game.Active("StrugglePanel"));
    }

    [Fact]
    public void Struggle_LeftAloneDrainsToAFailAfterWhichTapsNoLongerCount()
    {
        Game.Start("play");
        // Left alone for 0.2 seconds, the meter drains to 0.54.
        Game.Do("click StrugglePanel SetActive true", "wait 0.2");
        Assert.Equal(0.54f, Game.Get<Image>("StrugglePanel").fillAmount, 3);
        // At 1.7 seconds the panel is still open; by 1.8 seconds the player has failed and the
        // panel is closed.
        Game.Do("wait 1.5");
        Assert.True(Game.Active("StrugglePanel"));
        Assert.False(Player.isFail);
        Game.Do("wait 0.1");
        Assert.True(Player.isFail);
        Assert.False(Player.isMustGetOut);
        Assert.False(Game.Active("StrugglePanel"));
        // Reopened after the fail, one tap leaves the fill at 0.62.
        Game.Do("click StrugglePanel SetActive true", "tap");
        Assert.Equal(0.62f, Game.Get<Image>("StrugglePanel").fillAmount, 3);
    }

    [Fact]
    public void Results_ShowAndBackReturnsToTheLevel()
    {
        Game.Start("play");
        // setResult1 only opens the panel, while setResult also stops play and sets the animator's
        // isrun to 10.
        Game.Do("click UIControler setResult1");
        Assert.True(Game.Active("resultPanel"));
        Game.Do("click resultPanel SetActive false", "set Manager isPlay true", "click UIControler setResult");
        Assert.True(Game.Active("resultPanel"));
        Assert.False(Manager._instance.isPlay);
        Assert.Equal(10, Player.animator.GetInteger("isrun"));
        UIControler level = UIControler.instence;
        // backClick reloads the play scene, so UIControler.instence must point to a new object.
        Game.Do("click UIControler backClick");
        Assert.Equal("play", Engine.scene);
        Assert.NotSame(level, UIControler.instence);
        // 第 1 次进入，返回计第 2 次，新场景计第 3 次后重新计数
        Assert.Equal(0, PlayerPrefs.GetInt("InRunMainScene"));
    }

    [Fact]
    public void Sound_MutesMusicAndClickAndSavesIt()
    {
        Game.Start("play");
        // Only the panel toggles happen here, yet both sources end up muted and 0 is saved.
        Game.Do("click sound1 SetActive false", "click sound2 SetActive true");
        Assert.True(Game.Get<AudioSource>("bgm").mute);
        Assert.True(Game.Get<AudioSource>("click").mute);
        Assert.Equal(0, PlayerPrefs.GetInt("audioSource"));
        // Unmuting goes through setSound, which also plays the click sound.
        Game.Do("click sound2 SetActive false", "click sound1 SetActive true", "click UIControler setSound");
        Assert.False(Game.Get<AudioSource>("bgm").mute);
        Assert.Equal(1, PlayerPrefs.GetInt("audioSource"));
        Assert.True(Game.Get<AudioSource>("click").isPlaying);
    }

    [Theory]
    [InlineData(1, 80)]
    [InlineData(2, 30)]
    [InlineData(3, 0)]
    public void ThirdEntry_ShowsAnInterstitialByGgValThenCountsAgain(int ggVal, int throttle)
    {
        // InRunMainScene preset to 2 makes this entry the third, which shows one interstitial and
        // resets the counter.
        Game.Start("play", () => { PlayerPrefs.SetInt("GGValSave", ggVal); PlayerPrefs.SetInt("InRunMainScene", 2); });
        // Picks the flag matching ggVal, so 1 reads isCanShowInsert_1.
        bool CanShow() => new[] { AdsManager.instance.isCanShowInsert_1, AdsManager.instance.isCanShowInsert_2, AdsManager.instance.isCanShowInsert_3 }[ggVal - 1];
        // Counts occurrences of the text by splitting the log: one match gives two pieces.
        Assert.Equal(1, Game.log.ToString().Split("展示插屏广告").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("InRunMainScene"));
        Assert.False(CanShow());
        // The flag comes back after the throttle (80, 30 or 0 seconds); the extra 0.05 s covers
        // the zero case, where the flag is still false right after the ad.
        Game.Do("wait " + (throttle + 0.05));
        Assert.True(CanShow());
    }

    [Fact]
    public void Escape_OnTheMainPanelGoesToTheHub()
    {
        Game.Start("play");
        // Escape does nothing while the main panel is hidden, and goes to play1 once it is shown.
        Game.Do("click mainPanel SetActive false", "key Escape");
        Assert.Equal("play", Engine.scene);
        Game.Do("click mainPanel SetActive true", "key Escape");
        Assert.Equal("play1", Engine.scene);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    [InlineData(3, true)]
    public void ReturnPanel_ClosesOrGoesBackToTheLevel(int ggType, bool interstitial)
    {
        Game.Start("play", () => PlayerPrefs.SetInt("GGValSave", ggType));
        Game.Do("click ReturnPanel SetActive true", "click ReturnPanel OnClose");
        Assert.False(Game.Active("ReturnPanel"));
        // The log is cleared so StartsWith can check that the interstitial request is the first
        // output of the return.
        Game.log.GetStringBuilder().Clear();
        Game.Do("click ReturnPanel OnReturnMainPanel");
        // GGValSave 2 and 3 request an interstitial before going back; 1 does not.
        Assert.Equal(interstitial, Game.log.ToString().StartsWith("[广告] 请求插屏广告"));
        Assert.Equal("play", Engine.scene);
        Assert.Equal(0, PlayerPrefs.GetInt("InRunMainScene"));
    }
}
