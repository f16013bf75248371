/*
 * Drives the title screen. Timers hide the advice panel after two seconds, and the highlight image
 * after three while turning the description text black. The buttons forward start, quit and ad
 * requests to the persistent GameManager or open the privacy page.
 */
using UnityEngine;
using UnityEngine.UI;

public class Launcher : MonoBehaviour
{
    public GameObject advice;
    public Text describe;
    public GameObject emphasizeImg;

    private void Start()
    {
        Invoke("CloseAdvice", 2);
        Invoke("CloseEmphasize", 3);
    }


    void CloseAdvice()
    {
        advice.SetActive(false);
    }

    void CloseEmphasize()
    {
        emphasizeImg.SetActive(false);
        describe.color = Color.black;
    }

    public void StartGame()
    {
        VoiceManager.Instacne.PlaySound("btn");
        GameManager.Instacne.StartGame();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void TryPlayAds()
    {
        GameManager.Instacne.PlayOneAD();
    }

    public void TryLoadAds()
    {
        GameManager.Instacne.LoadOneAd();
    }

    public void PrivacyHtml()
    {
        Application.OpenURL("http://privacy.example/game_privacy");
    }
}
