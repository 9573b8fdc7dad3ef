/*
 * Runs a button-mash meter on this object's Image. The fill starts at 0.7, drains by 0.08 every
 * 0.2 seconds and gains 0.15 per left click. An empty meter sets the PlayerControler's isFail, a
 * full one sets isMustGetOut, and either outcome hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Struggle : MonoBehaviour
{

    PlayerControler player;

    Image struggleImg;

    private void OnEnable()
    {
        // The player is looked up each time the panel is enabled, so a GameObject named "player"
        // must exist then.
        player = GameObject.Find("player").GetComponent<PlayerControler>();
        struggleImg = this.GetComponent<Image>();
        struggleImg.fillAmount = 0.7f;
        StartCoroutine("StruggCd");
    }

    IEnumerator StruggCd()
    {
        while (true)
        {
            struggleImg.fillAmount -= 0.08f;
            yield return new WaitForSeconds(0.2f);
            // The check runs after the wait, so clicks made during it still count. fillAmount is
            // clamped to the range 0 to 1. With no clicks, 0.7 - 8 × 0.08 = 0.06, so the ninth
            // drain reaches 0.
            if (struggleImg.fillAmount <= 0)
            {
                player.isFail = true;
                StopCoroutine("StruggCd");
                ClosePanel();
            }
            else if (struggleImg.fillAmount >= 1)
            {
                break;
            }
        }
        player.isMustGetOut = true;
        StopCoroutine("StruggCd");
        ClosePanel();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && !player.isFail)
        {
            struggleImg.fillAmount += 0.15f;
        }
    }
    private void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
