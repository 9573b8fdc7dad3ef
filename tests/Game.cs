/*
 * Shared test driver. Start resets PlayerPrefs, AllManager fields, counters and the ad singletons,
 * runs an optional setup action, captures console output in log, and then has Host start the
 * scene. Do, Show, Get, Active and Texture send commands to Host or look up objects by name
 * through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// 测试共用引擎的静态状态：逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static StringWriter log;

    // AllManager 的初始值（再次调用它的静态构造函数不会重新赋值）
    static readonly (FieldInfo field, object value)[] allManagerStart = typeof(AllManager).GetFields().Select(f => (f, f.GetValue(null))).ToArray();

    /// <summary>
    /// 新的一次运行：清空偏好和静态数据（keepSave 时保留存档），再由宿主搭建并启动场景
    /// </summary>
    public static void Start(string scene, Action before = null, bool keepSave = false)
    {
        if (!keepSave)
        {
            // A new temp directory per run keeps one test's save.json from reaching the next;
            // keepSave reuses the last one.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        }
        PlayerPrefs.DeleteAll();
        foreach ((FieldInfo field, object value) in allManagerStart)
        {
            // The list is copied so that a test changing capLockList cannot alter the saved start
            // values.
            field.SetValue(null, value is List<bool> list ? new List<bool>(list) : value);
        }
        UIManager.inResultTimes = 0;
        UIControler.customsNum = 0;
        AdsManager.instance = new AdsManager();
        AdsManager2.Instance = new AdsManager2();
        // Runs after the reset and before the scene starts, so its PlayerPrefs and fields are what
        // the scene reads.
        before?.Invoke();
        Console.SetOut(log = new StringWriter());
        Host.Start(scene);
    }

    /// <summary>玩家的命令，宿主读不懂或做不了时失败</summary>
    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Host.Do returns an empty string on success; anything else fails the test.
            Assert.Equal("", Host.Do(line));
        }
    }

    public static string Show() => Host.Do("show");

    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    public static bool Active(string name) => Host.Find(name).activeInHierarchy;

    public static string Texture(string name) => Get<SkinnedMeshRenderer>(name).materials[0].mainTexture.name;
}
