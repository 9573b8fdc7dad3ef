/*
 * The play-scene player. Awake stores the instance in the static instence, and setPlayerAnim sets
 * the animator's isrun integer to 1. The three flags are never changed in this class.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControler : MonoBehaviour
{
    public static PlayerControler instence;

    public Text nameLabel;
    // 无敌特效
    public GameObject wdEffect;
    public Animator animator;

    [HideInInspector]
    public bool isInvincible;
    // 挣扎失败
    [HideInInspector]
    public bool isFail;
    // 挣脱
    [HideInInspector]
    public bool isMustGetOut;

    private void Awake()
    {
        instence = this;
    }

    // 开始跑步
    public void setPlayerAnim()
    {
        animator.SetInteger("isrun", 1);
    }
}
