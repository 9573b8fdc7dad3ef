/*
 * Drives the settings panel, whose two toggles switch background music and vibration. Each handler
 * writes AllManager.isAudio or AllManager.isShake and then persists it through GoManager.SaveJson.
 * Start calls GoManager's ShowInertAd(1) and then sets the toggles, music icons and music playback
 * to match the saved flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_UI : MonoBehaviour
{


    public AudioSource bgAudioSoure;
    public Toggle audioToggle;
    public Toggle ShakeToggle;

    public GameObject music1;

    public GameObject music2;

    private void Start()
    {
        GoManager._instance.ShowInertAd(1);
        InitAudioAndShake();
    }

    /// <summary>
    /// 音乐开关
    /// </summary>
    /// <param name="ison"></param>
    public void OnAudioToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play(); // 按钮音效

        if (ison)
        {
            AllManager.isAudio = true; // 开启
            bgAudioSoure.Play(); // 开启音乐
        }
        else
        {
            AllManager.isAudio = false;
            bgAudioSoure.Pause();
        }
        // 保存状态
        GoManager._instance.SaveJson();
    }


    /// <summary>
    /// 震动开关
    /// </summary>
    /// <param name="ison"></param>
    public void OnShakeToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play();

        if (ison)
        {
            AllManager.isShake = true;
            // The device vibrates once at the moment the option is switched on. Turning it off
            // only clears the flag.
            Handheld.Vibrate();
        }
        else
        {
            AllManager.isShake = false;
        }
        GoManager._instance.SaveJson();

    }
    /// <summary>
    /// 关闭设置面板
    /// </summary>
    public void OnColsePanelButton()
    {
        AudioManager._instance.ButtonAudio_Play();

        // Only deactivates the panel, because each toggle handler has already saved its own
        // change.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化音乐和震动检测
    /// </summary>
    private void InitAudioAndShake()
    {
        if (AllManager.isAudio)
        {
            // Assigning isOn raises the toggle's onValueChanged whenever the value differs, so any
            // handler bound there also runs. music1 is shown when audio is on and music2 when it
            // is off.
            audioToggle.isOn = true;
            music1.SetActive(true);
            music2.SetActive(false);
            bgAudioSoure.Play();
        }
        else
        {
            audioToggle.isOn = false;
            music1.SetActive(false);
            music2.SetActive(true);
            bgAudioSoure.Pause();
        }

        if (AllManager.isShake)
        {
            ShakeToggle.isOn = true;
        }
        else
        {
            ShakeToggle.isOn = false;
        }
    }
}
