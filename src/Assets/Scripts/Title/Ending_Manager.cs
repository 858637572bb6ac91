/*
 * Plays the ending screen: both texts start hidden and fade in after timed delays, then a touch
 * button appears with a pulsing hint, and GoToTitle leaves for the GameOver scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Ending_Manager : MonoBehaviour
{
    public Text Fin_txt;
    public Text Thank_txt;
    public Text Touch_txt;
    public GameObject TouchButton;
    public float thankDelay;
    public float touchDelay;
    void Awake()
    {
        // A duration of 0 hides the texts at once, before the first frame.
        Fin_txt.DOFade(0, 0);
        Thank_txt.DOFade(0, 0);
        TouchButton.SetActive(false);
    }

    void Start()
    {
        StartCoroutine("Init");
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(1f);
        Fin_txt.DOFade(1, 2);

        yield return new WaitForSeconds(thankDelay);
        Thank_txt.DOFade(1, 2);

        yield return new WaitForSeconds(touchDelay);
        TouchButton.SetActive(true);
        // Loops forever, fading the hint in and out every 3 seconds.
        Touch_txt.DOFade(0, 3).SetLoops(-1, LoopType.Yoyo);
    }

    public void GoToTitle()
    {
        SceneManager.UnloadScene("Ending");
        AD.instance.SceneLoad("GameOver",true);
    }
}
