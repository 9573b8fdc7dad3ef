/*
 * Loads the player's nickname and the texture and skin unlock strings from PlayerPrefs on Awake,
 * and keeps the last awakened instance in _instance for other scripts to read.
 */
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    public static SDKManager _instance;

    [HideInInspector]
    public string playerName;
    // 昵称库
    public string[] enemyNameArray = AllManager.enemyNameArray;
    // 解锁状态：'j' 已解锁，每个位置一个不同的字符
    [HideInInspector]
    public string textureUnLockStr;
    [HideInInspector]
    public string skinUnLockStr;

    private void Awake()
    {
        _instance = this;
        if (!PlayerPrefs.HasKey("playerName"))
        {
            // A nickname is drawn from the pool only when none is saved, so later runs keep the
            // first one drawn.
            PlayerPrefs.SetString("playerName", enemyNameArray[Random.Range(0, enemyNameArray.Length)]);
        }
        playerName = PlayerPrefs.GetString("playerName");
        // The defaults are read but not written back, so HasKey stays false until an unlock saves
        // the string.
        textureUnLockStr = PlayerPrefs.GetString("textureUnLockStr", "jabcdefghi");
        skinUnLockStr = PlayerPrefs.GetString("skinUnLockStr", "jabcdefghiklm");
    }
}
