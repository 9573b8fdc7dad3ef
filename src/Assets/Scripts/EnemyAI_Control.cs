/*
 * Holds an opponent's delivery count and alive flag. Start picks a random name from
 * AllManager.enemyNameArray, with the upper bound exclusive.
 */
using UnityEngine;

public class EnemyAI_Control : MonoBehaviour
{
    // 送单数
    public int takeCount;
    public string enemyName;
    // 是否存活
    public bool isEnemyBeing = true;

    private void Start()
    {
        enemyName = AllManager.enemyNameArray[Random.Range(0, AllManager.enemyNameArray.Length)];
    }
}
