/*
 * Stage HUD: it counts running time each frame, and once that passes the static BossSpawnTime, it
 * shows the warning for 3 seconds and switches the stage music to the boss track. It also shows
 * the clear text once and fires the bomb. Awake resets isPowerTime but not bossSpawn, and
 * bossTimeEdit restarts the clock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StageUI_Manager : MonoBehaviour {
	public static StageUI_Manager instance;

	public static bool isPowerTime;//파워샷 중

	public static bool bossSpawn;//보스 경고 여부

	public static float BossSpawnTime;//보스 경고 시간 (보스 등장 3초 전)

	public Image TouchBlock;
	public Text StageClear_Txt;
	public Text BombCount_Txt;
	public GameObject Warning;

	float stageTime;//스테이지 진행 시간
	bool isClear;

	void Awake () {
		instance = this;
		isPowerTime = false;
	}

	void Update () {
		if (Game_Manager.gameState == Game_Manager.State.Running) {
			stageTime += Time.deltaTime;
			if (!bossSpawn && stageTime >= BossSpawnTime) {
				bossSpawn = true;
				StartCoroutine (BossWarning ());
			}
		}
		if (Game_Manager.gameState == Game_Manager.State.Clear && !isClear) {
			isClear = true;
			StageClear_Txt.gameObject.SetActive (true);
		}
	}

	IEnumerator BossWarning () {
		Warning.SetActive (true);
		AudioSource bgm = StageManager.instance.GetComponent<AudioSource> ();
		bgm.clip = SfxManager.instance.BossBGM;
		bgm.Play ();
		yield return new WaitForSeconds (3);
		Warning.SetActive (false);
	}

	//플레이어가 배치될 때마다 보스 시간 다시 계산
	public void bossTimeEdit () {
		stageTime = 0;
	}

	//폭탄 버튼
	public void TouchBomb () {
		// A bomb needs a running game, at least one bomb and no power shot already on; this script
		// clears isPowerTime only in Awake.
		if (Game_Manager.gameState == Game_Manager.State.Running && Game_Manager.playerPowerShotCount > 0 && !isPowerTime) {
			isPowerTime = true;
			Player.instance.PowerShot ();
			BombCountUpdate ();
		}
	}

	public void BombCountUpdate () {
		BombCount_Txt.text = Game_Manager.playerPowerShotCount.ToString ();
	}
}
