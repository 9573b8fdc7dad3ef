/*
 * Plays the CameraStart state on the Animator of the camera's own object.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    // 播放镜头开场动画
    public void PlayStartAnim()
    {
        GetComponent<Animator>().Play("CameraStart");
    }
}
