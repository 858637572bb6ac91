/*
 * Handles the continue prompt: Yes plays a rewarded ad and shows the start button, Start resumes
 * play, and No unloads the prompt and the stage and then loads GameOver.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Continue : MonoBehaviour {
    public Button YesButton;
    public Button NoButton;
    public Button StartButton;

	public void Touch_Start()
	{
		Game_Manager.isContinue = true;
		// Each continue adds one point to the score and uses up one continue.
		Game_Manager.score ++;
		Game_Manager.ContinueCount--;
		Game_Manager.instance.InitContinue();
		SceneManager.UnloadScene("Continue");
	}

	public void Again_Yes()
	{
		UnityAds.instance.ShowRewardedAd("continue");
		StartButton.gameObject.SetActive(true);
		YesButton.gameObject.SetActive(false);
		NoButton.gameObject.SetActive(false);
	}

	public void Again_No()
	{
		SceneManager.UnloadScene("Continue");
		SceneManager.UnloadScene("Stage");
		AD.instance.SceneLoad("GameOver",true);
	}
}
