/*
 * Fills a leaderboard panel whose child rows each hold "ranking", "rankCount" and "name" Text
 * objects. Awake publishes this component through the static _instance. Start finds the
 * Player_Control on the object named "Waimai" and, once GoManager's playerList is non-empty, fills
 * the rows with rank 1. Other code can refill the rows later through the public UpdateRankPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour
{
    public static RankPanel _instance;
    private Player_Control player;

    private void Awake()
    {
        _instance = this;
    }


    private void Start()
    {
        player = GameObject.Find("Waimai").GetComponent<Player_Control>();

        if (GoManager._instance.playerList.Count > 0)
        {
            _instance.UpdateRankPanel(GoManager._instance.playerList, 1);
        }
    }

    /// <summary>
    /// Row i is paired with list[i] by position, so the list needs at least as many entries as the
    /// panel has children. The child named "this" is filled from the local player instead.
    /// </summary>
    public void UpdateRankPanel(List<Transform> list, int thisRank)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if ((this.transform.GetChild(i).name).Equals("this"))
            {
                // 自己
                this.transform.GetChild(i).Find("ranking").GetComponent<Text>().text = thisRank.ToString();
                this.transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = player.takeCount.ToString();
                this.transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
            }
            else
            {
                // Entries without a Player_Control are read as EnemyAI_Control for both the count
                // and the name.
                if (list[i].GetComponent<Player_Control>() != null)
                {
                    this.transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<Player_Control>().takeCount.ToString();
                    this.transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
                }
                else
                {
                    this.transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
                    this.transform.GetChild(i).Find("name").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().enemyName;
                }
            }
        }
    }
}
