// The host's scenes: builds each scene's objects and wires their fields, as the scene files do in Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Load calls this through Engine.build while its loading flag is set, so no Awake or
    /// OnEnable runs until the whole scene exists. These names must match Engine.buildScenes for
    /// loads by index, and an unknown name throws.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "MainScene": MainScene(); break;
            case "play": Play(); break;
            case "play1": break; // 大厅：不含这些脚本，这里是空场景
            default: throw new System.ArgumentException("no scene " + name);
        }
    }

    /// <summary>
    /// The GameObject constructor puts every object at the root, so SetParent then moves it under
    /// the parent. An object created inactive is skipped by Load's wake-up and only wakes when
    /// something shows it.
    /// </summary>
    static GameObject Go(string name, Component parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Gives each component its own new object under the given name.
    /// </summary>
    static T Add<T>(string name, Component parent = null, bool active = true) where T : Component, new() =>
        Go(name, parent, active).AddComponent<T>();

    /// <summary>
    /// The sprite's name is what the show command prints for the image.
    /// </summary>
    static Image Img(string name, Component parent, string sprite, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    /// <summary>
    /// The renderer sits on a child object, and Player_Control.PalyerStart reaches it as child 0,
    /// so for Waimai the mesh is added before any other child.
    /// </summary>
    static void Mesh(Component parent, string name, Material material) =>
        Add<SkinnedMeshRenderer>(name, parent).sharedMaterials = new[] { material };

    static void MainScene()
    {
        AudioSource bgm = Add<AudioSource>("bgm");
        bgm.Play();
        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.buttonAudio = Add<AudioSource>("click", audio);

        // Thirteen materials, skin1 to skin13. Waimai starts in skin1, and the same array is
        // handed to StartPanel.
        Material[] skins = Enumerable.Range(1, 13).Select(n => new Material { name = "skin" + n }).ToArray();
        Player_Control waimai = Add<Player_Control>("Waimai");
        Mesh(waimai, "mesh", skins[0]);
        Go("PlayerChlidrens", waimai);
        waimai.nameLabel = Add<Text>("nameLabel", waimai);
        // Waimai comes first, then enemy1 to enemy4. GoManager ranks these five entries by
        // takeCount, and the game-over panel gets one row per entry.
        var players = new List<Transform> { waimai.transform };
        for (int i = 1; i <= 4; i++)
        {
            players.Add(Add<EnemyAI_Control>("enemy" + i).transform);
        }

        GoManager goManager = Add<GoManager>("GoManager");
        goManager.playerList = players;
        goManager.hintLabel = Add<Text>("hint", goManager, false);

        // Starts hidden; UIManager.CountDown shows it when the round clock reaches zero.
        GameOverPanel over = Add<GameOverPanel>("GameOverPanel", null, false);
        over.itemSprite = new Sprite { name = "highlight" };
        over.items = Go("items", over).transform;
        for (int i = 1; i <= players.Count; i++)
        {
            // Each row holds an item image with an icon, a count, an x label, a name and a hidden
            // die image.
            Image item = Img("Itme" + i, Go("row" + i, over.items).transform, "item");
            Img("Image", item, "icon");
            Add<Text>("takeCount", item);
            Add<Text>("x", item).text = "x";
            Add<Text>("name", item);
            Img("dieImg", item, "die", false);
        }

        UIManager ui = Add<UIManager>("UIManager");
        ui.timer = Add<Text>("timer", ui, false).gameObject;
        ui.gameOverPanel = over.gameObject;

        // Hidden at start and reachable from StartPanel through settingPanel. Its toggles and
        // music images are children, so they stay inactive in the hierarchy until the panel is
        // shown.
        Setting_UI setting = Add<Setting_UI>("SettingPanel", null, false);
        setting.bgAudioSoure = bgm;
        setting.audioToggle = Add<Toggle>("audioToggle", setting);
        setting.ShakeToggle = Add<Toggle>("shakeToggle", setting);
        setting.music1 = Img("music1", setting, "music_on").gameObject;
        setting.music2 = Img("music2", setting, "music_off").gameObject;

        StartPanel start = Add<StartPanel>("StartPanel");
        start.settingPanel = setting.gameObject;
        start.player = waimai.transform;
        start.arrIndicationArr = new List<GameObject> { Img("arrow1", null, "arrow").gameObject, Img("arrow2", null, "arrow").gameObject };
        start.nameInputFile = Add<InputField>("nameInput", start);
        start.nameText = Add<Text>("nameText", start);
        start.topScoreLabel = Add<Text>("topScore", start);
        start.colorTogglel = Add<Toggle>("colorToggle", start);
        start.lockimg = Img("lockimg", start, "lock", false);
        start.unLockSkin = Img("unLockSkin", start, "video_unlock").gameObject;
        // The unlock button is a child of the unLockSkin image, so hiding that image hides the
        // button too.
        start.ulockButton = Add<Button>("unlockButton", start.unLockSkin.transform);
        start.capToggle = Add<Toggle>("capToggle", start);
        start.AdButton = Img("AdButton", start, "video").gameObject;
        start.toggles = Go("toggles", start);
        start.stimulateUIs = Go("stimulateUIs", start);
        start.startAddPeo = Img("startAddPeo", start, "video_people").gameObject;
        start.skinMaterialArr = skins;

        RankPanel rank = Add<RankPanel>("RankPanel");
        // Three rows with a count and a name, plus a this row that also carries a ranking text.
        foreach (string row in new[] { "row1", "row2", "row3", "this" })
        {
            Transform r = Go(row, rank).transform;
            if (row == "this")
            {
                Add<Text>("ranking", r);
            }
            Add<Text>("rankCount", r);
            Add<Text>("name", r);
        }
    }

    /// <summary>
    /// Builds the play scene. Here some components share one object, such as the Animators added
    /// beside CameraManager and PlayerControler.
    /// </summary>
    static void Play()
    {
        Manager manager = Add<Manager>("Manager");
        manager.hintLabel = Add<Text>("hint", manager, false);
        Add<SDKManager>("SDKManager");
        CameraManager cameraManager = Add<CameraManager>("Main Camera");
        // CameraManager.PlayStartAnim looks up an Animator on its own object, so one is added
        // here.
        cameraManager.gameObject.AddComponent<Animator>();

        PlayerControler player = Add<PlayerControler>("player");
        player.animator = player.gameObject.AddComponent<Animator>();
        Mesh(player, "Sphere001", new Material { name = "playerSkin" });
        player.nameLabel = Add<Text>("nameLabel", player);
        player.wdEffect = Img("wdEffect", player, "wd", false).gameObject;

        UIControler ui = Add<UIControler>("UIControler");
        ui.cameraManager = cameraManager;
        ui.headParent = Go("headParent", player).transform;
        ui.maps = Go("maps").transform;
        for (int i = 1; i <= 3; i++)
        {
            Go("map" + i, ui.maps);
        }
        ui.enemys = Go("enemys");
        ui.enemyPoint = Go("enemyPoint").transform;
        ui.bgm = Add<AudioSource>("bgm");
        ui.bgm.Play();
        ui.click = Add<AudioSource>("click");

        ui.mainPanel = Img("mainPanel", null, "mainPanel").gameObject;
        Transform main = ui.mainPanel.transform;
        ui.sound1 = Img("sound1", main, "sound_on").gameObject;
        // sound2 starts hidden while sound1 shows.
        ui.sound2 = Img("sound2", main, "sound_off", false).gameObject;
        ui.startButton = Img("startButton", main, "start").transform;
        ui.startButton.localPosition = new Vector3(-150, 0, 0);
        ui.jlStartButton = Img("jlStartButton", main, "video_start").gameObject;
        ui.jlAddLvButton = Img("jlAddLvButton", main, "video_level").gameObject;
        ui.jlcolorButton = Img("jlcolorButton", main, "video_color").gameObject;
        ui.jlSkinButton = Img("jlSkinButton", main, "video_skin").gameObject;
        ui.arr = Enumerable.Range(1, 10).Select(n => new Material { name = "decoration" + n }).ToArray();
        ui.inputField = Add<InputField>("inputField", main);
        ui.nameText = Add<Text>("nameText", main);
        ui.colorToggle = Add<Toggle>("colorToggle", main);
        ui.colorToggle.isOn = true;
        ui.skinToggle = Add<Toggle>("skinToggle", main);
        ui.lockImg = Img("lockImg", main, "lock", false).gameObject;

        ui.resultPanel = Img("resultPanel", null, "resultPanel", false).gameObject;
        ui.failPanel = Img("failPanel", null, "failPanel", false).gameObject;
        ui.gamePanel = Img("gamePanel", null, "gamePanel", false).gameObject;
        // The struggle image starts hidden and carries a Struggle script, so that script wakes
        // only when the panel is shown.
        Image struggle = Img("StrugglePanel", null, "struggle", false);
        struggle.gameObject.AddComponent<Struggle>();
        ui.stuggleImg = struggle.gameObject;
        ui.TimerLabel = Add<Text>("TimerLabel", null, false);
        ui.Hint = Add<Text>("Hint", null, false).gameObject;
        ui.Hint.GetComponent<Text>().text = "准备开始";
        ui.yanwuRight = Img("yanwuRight", null, "yanwu").gameObject;
        ui.yanwuLeft = Img("yanwuLeft", null, "yanwu").gameObject;
        Img("ReturnPanel", null, "ReturnPanel", false).gameObject.AddComponent<ReturnPanel>();

        // 敌人预制体
        EnemyControl enemy = Add<EnemyControl>("enemy");
        Mesh(enemy, "Sphere001", new Material { name = "enemySkin" });
        enemy.nameLabel = Add<Text>("nameLabel", enemy);
        // Taken off the roots, the enemy is not part of the scene: Load never wakes it, Frame
        // never runs its scripts and show never lists it. It serves only as a template, registered
        // under this Resources path, which Instantiate copies and wakes as enemy(Clone).
        Engine.roots.Remove(enemy.gameObject);
        Resources.assets["Prefab/Player/enemy/enemy"] = enemy.gameObject;
    }
}
