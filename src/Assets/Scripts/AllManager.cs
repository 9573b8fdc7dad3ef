using System.Collections.Generic;

/// <summary>
/// 全局数据
/// </summary>
public static class AllManager
{
    // 玩家昵称
    public static string playerName = "";
    // 昵称库
    public static string[] enemyNameArray = { "小飞侠", "快递小王", "风一样的男子", "外卖侠", "跑腿达人", "闪电哥", "夜猫子", "吃货小张", "送餐王", "追风少年", "路痴小李", "干饭人" };
    // 音乐开关
    public static bool isAudio = true;
    // 震动开关
    public static bool isShake = true;
    // 历史最高成绩
    public static int topScore;
    // 帽子是否锁定（第一个已解锁）
    public static List<bool> capLockList = new List<bool> { false, true, true, true, true, true, true, true, true, true, true, true, true };
    // 是否可获取道具
    public static bool isGetCap;
    // 选中的帽子
    public static int selectCapNum;
}
