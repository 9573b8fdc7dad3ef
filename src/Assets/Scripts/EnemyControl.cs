/*
 * A data holder for a play-scene enemy: its target point and its name label.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyControl : MonoBehaviour
{
    // 目标点
    [HideInInspector]
    public Transform pointTran;
    public Text nameLabel;
}
