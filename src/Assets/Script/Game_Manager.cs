/*
 * Drives the run's lifecycle. Static fields carry score, stage, difficulty and the player's stock
 * (power, shields, power shots, continues) across scene loads. InitNewGame resets them and calls
 * InitNewStage, which loads the Stage scene through AD, waits for it, then spawns the player and
 * sets the state to Running. Update watches gameState. End starts GameOver and Clear starts
 * Ending, and the isGameOver and isClear latches make each coroutine start once per spawned
 * player. Per-difficulty high scores live in PlayerPrefs under ScoreKey.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Game_Manager : MonoBehaviour {
	public static Game_Manager instance;

	public static int score;

	public static Vector3 initMousePos;

	public Text score_Txt;

	public bool isTest;

	public GameObject Player;

	public static int playerPowerUpCount;

	public static int playerShieldCount;

	public static int playerPowerShotCount;

	//난이도별 최고 점수
	public static int[] HighScore;

	public static int playerPowerShotMax;

	public static float AdTime;//광고 걸리는 게임 누적 시간

	public enum State
	{
		Ready,
		Running,
		Pause,
		Clear,
		End
	}

	public static bool isContinue;

	public Vector3 startPosition = new Vector3(0, -10, 0);

	public static int stageIndex = 1;

	public int maxStage;

	public int stage;

	public static int playerPower;

	public int Power;

	public static MoveState moveState = MoveState.Shield;
	public enum MoveState{
		Fire,
		Shield
	}

	public bool normalClear;
	public bool hardClear;

	public static int difficult;//난이도

	public static string saveKey;

	//난이도별 최고점 키
	public static string[] ScoreKey;

	public static string lastDifficultKey;

	public static bool isMagnet;

	void Awake(){
		// Keeps the first instance, but the static defaults below are reset on every Awake,
		// including difficult back to 0.
		if (!instance) {
			instance = this;
		}
		playerPowerShotMax = 5;
		difficult = 0;
		saveKey = "Difficult";
		// ScoreKey and HighScore have three entries indexed by difficult 0 to 2, the same order as
		// GPS_Manager.LB_ID.
		ScoreKey = new string[3]{"Score_Normal", "Score_Hard", "Score_Nightmare"};
		HighScore = new int[3];
		lastDifficultKey = "LastDifficult";
	
	}

	void Start(){

	}

	public int 에디터컨틴뉴;

	public static int ContinueCount;

	public static bool isNewGame;

	[HideInInspector]
	public static GameObject PlayerObject;


	public bool isGameOver = false;
	public bool isClear = false;
	public static State gameState;
	void Update(){
		if (gameState == State.End && !isGameOver) {
			
			System.GC.Collect ();
			isGameOver = true;
			StartCoroutine (GameOver ());
		}
		if (gameState == State.Clear && !isClear) {
			isClear = true;
			System.GC.Collect ();
			StartCoroutine (Ending ());
		}
	}

	public void GameStart(){
		
		InitNewGame ();

	}
	//새로운 게임 시작
	public void InitNewGame(){
		isNewGame = true;
		isContinue = false;
		// GameOver offers the Continue scene while this count is above 0.
		ContinueCount = 2;
		AdTime = 0;
		stageIndex = 1;
		playerPower = 0;
		score = 0;
		playerPowerUpCount = 0;
		playerShieldCount = 0;
		playerPowerShotCount = 0;
		InitNewStage ();

	}

	public void InitContinue(){

		InitPlayer ();
	}
	//스테이지 시작
	public void InitNewStage(){
		AD.instance.SceneLoad ("Stage", true);
		// AddPlayer polls until the Stage scene reports isLoaded before it spawns the player.
		StartCoroutine (AddPlayer ());
	}

	IEnumerator AddPlayer(){
		Scene scene = SceneManager.GetSceneByName ("Stage");
		while (!scene.isLoaded) {
			
			yield return new WaitForEndOfFrame ();
		}
		InitPlayer ();
	}

	public void InitPlayer(){
		// Clearing both latches lets Update react to the next End or Clear, and InitContinue
		// reuses this without reloading the stage.
		isGameOver = false;
		isClear = false;
		PlayerObject = Instantiate (Player, startPosition, Quaternion.identity);
		gameState = State.Running;
		StageUI_Manager.instance.bossTimeEdit ();

	
	}

	/// <summary>
	/// Keeps the highest cleared difficulty: if 0 is stored and difficulty 1 is cleared, it writes
	/// 1; clearing 0 again leaves it unchanged.
	/// </summary>
	void SaveData(){
			if (PlayerPrefs.HasKey (saveKey)) {
				if (PlayerPrefs.GetInt (saveKey) < difficult) {//클리어한 난이도가 저장된 난이도보다 높을 경우
					PlayerPrefs.SetInt (saveKey, difficult);
					PlayerPrefs.Save ();
				}
			}
			//첫클 여부 확인
			else {
				PlayerPrefs.SetInt (saveKey, difficult);
			}
	}

	IEnumerator Ending(){
		yield return new WaitForSeconds (4);
		StageUI_Manager.instance.StageClear_Txt.gameObject.SetActive(false);

		// stageIndex starts at 1 and rises after each non-final clear. With maxStage 3, stages 1
		// and 2 report achievements and load the next stage, and stage 3 goes to Ending.
		if (stageIndex == maxStage) {//클리어
			SaveData ();
			SceneManager.UnloadScene ("Stage");
			AD.instance.SceneLoad ("Ending", true);
		} else {//각 스테이지
			// Called before stageIndex++, so the achievement names the stage just cleared.
			CheckAchievements ();
			SceneManager.UnloadScene ("Stage");
			stageIndex++;
			InitNewStage ();
		}
	}

	public void LoadScore()
	{
		// Keys missing from PlayerPrefs leave HighScore at the 0 set in Awake.
		for (int i = 0; i < ScoreKey.Length; i++)
		{
			if(PlayerPrefs.HasKey(ScoreKey[i]))//해당 난이도에 저장된 키 값이 있으면
			{
				HighScore[i] = PlayerPrefs.GetInt(ScoreKey[i], 0);
				print(ScoreKey[i] + " : " + HighScore[i]);
			}
		}
	}

	/// <summary>
	/// 각 난이도별 최고 점수 저장
	/// </summary>
	public void SaveScore()
	{
		SendScore ();//점수판 업뎃

		// Compares against the HighScore values loaded by LoadScore; only PlayerPrefs is written
		// here.
		if(score > HighScore[difficult])//해당 난이도 최고점 갱신
		{
			PlayerPrefs.SetInt(ScoreKey[difficult], score);
			PlayerPrefs.Save();
		}

	}

	public void SendScore(){
		GPS_Manager.instance.SendBoardScore ();
	}

	void CheckAchievements(){

		GPS_Manager.instance.SendStageClear (stageIndex);


	}


	IEnumerator GameOver(){
		yield return new WaitForSeconds (2);

		// While continues remain, the Continue scene loads and Stage stays. Otherwise Stage is
		// unloaded and GameOver is added.
		if(ContinueCount > 0)
		{
			AD.instance.SceneLoad ("Continue", false);
		}
		else
		{
			SceneManager.UnloadScene ("Stage");
			SceneManager.LoadScene ("GameOver", LoadSceneMode.Additive);
		}
	}
	IEnumerator BGMFadeOut(){
		while (true) {
			// Drops volume by 0.001 per second, so falling by 0.1 takes about 100 seconds, and the
			// loop never exits on its own.
			gameObject.GetComponent<AudioSource> ().volume -= 0.001f * Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
	}

}
