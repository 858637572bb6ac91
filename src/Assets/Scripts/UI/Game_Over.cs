/*
 * Runs the game over screen: Awake starts a timed reveal of the score, TouchGameOver may show an
 * ad and then reveals the thank button, and TouchThank saves the results and returns to the title.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game_Over : MonoBehaviour {
	public Button YesButton;
	public Button NoButton;
	public Button StartButton;
	public Text Again;
	public Button Thank;
	public Text GameOver;
	public Button GameOverButton;
	public Text NewHighScore_Txt;
	public Text Score_Txt;
	public Text Score;
	public AudioClip SFX_newHighScore;

	void Awake()
	{
		StartCoroutine(ShowScore());
	}

	IEnumerator ShowScore()
	{
		yield return new WaitForSeconds(1);
		GameOver.gameObject.SetActive(true);
		GameOver.DOFade(255, 1f);
		yield return new WaitForSeconds(1);
		Score.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		Score_Txt.gameObject.SetActive(true);
		Score_Txt.text = Game_Manager.score.ToString();
		// The saved high score for the current difficulty is compared here, before TouchThank
		// saves the new one, so the banner shows only when this run beat it.
		if(Game_Manager.HighScore[Game_Manager.difficult] < Game_Manager.score)
		{
			NewHighScore_Txt.gameObject.SetActive(true);
			SfxManager.instance.PlaySfx(SFX_newHighScore);
			yield return new WaitForSeconds(SFX_newHighScore.length);
		}
	}

	public void TouchThank()
	{
		SceneManager.UnloadScene("GameOver");
		SfxManager.instance.SFX_Dic.Clear();
		SfxManager.instance.SFX_ObjList.Clear();
		// Stores the played difficulty under lastDifficultKey and writes PlayerPrefs to disk
		// before the score is saved and the title loads.
		PlayerPrefs.SetInt(Game_Manager.lastDifficultKey, Game_Manager.difficult);
		PlayerPrefs.Save();
		Game_Manager.instance.SaveScore();
		AD.instance.SceneLoad("Title",true);
	}

	public void TouchGameOver()
	{
		GameOverButton.gameObject.SetActive(false);
		// An ad plays only after 180 seconds of Running time, counted by StageManager, and the
		// timer then restarts from zero.
		if (Game_Manager.AdTime >= 180f)
		{
			UnityAds.instance.ShowRewardedAd("rewardedVideo");
			Game_Manager.AdTime = 0;			
		}
		Thank.gameObject.SetActive(true);
	}
}
