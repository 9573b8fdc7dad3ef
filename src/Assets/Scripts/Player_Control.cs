/*
 * Holds the main-scene delivery player's count, alive flag and label. PalyerStart puts the chosen
 * material on the SkinnedMeshRenderer of the first child, and does nothing when no material is
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Control : MonoBehaviour
{
    // 送单数
    public int takeCount;
    // 是否存活
    public bool isPlayerBeing = true;
    public Text nameLabel;
    // 选中的皮肤
    public Material playerMaterial;

    /// <summary>
    /// 开始游戏：穿上选中的皮肤
    /// </summary>
    public void PalyerStart()
    {
        if (playerMaterial != null)
        {
            transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = playerMaterial;
        }
    }
}
