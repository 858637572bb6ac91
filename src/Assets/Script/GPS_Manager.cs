/*
 * Wraps Google Play Games sign-in, achievements and leaderboards behind a static instance that
 * Awake sets. Start activates the platform and then asks for authentication, and the callback
 * stores the result in bLogin. Score reporting reads Game_Manager.score and uses
 * Game_Manager.difficult to pick an ID from LB_ID, so difficult must be 0 to 2. The avatar and
 * name getters return null while signed out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;		//리더보드
using GooglePlayGames;					//달성도/리더보드
using GooglePlayGames.BasicApi;			//달성도/리더보드

public class GPS_Manager : MonoBehaviour {
	public static GPS_Manager instance;


	private static System.Action<bool> _callback1;

    private static System.Action<bool> _callback2;

	// 난이도별 리더보드ID
	public string[] LB_ID = new string[3] { "LEADERBOARD_ID_NORMAL", "LEADERBOARD_ID_HARD", "LEADERBOARD_ID_NIGHTMARE" };

	//GPS 로그인 관련
	public bool bLogin{ get; set; }

	public void InitializeGPS()
	{
		bLogin = false;

		// Activate makes PlayGamesPlatform the Social.Active platform, which the casts in
		// LogoutGPS, SpecialShowLeaderBoard and SignOut rely on, so Start runs this before Login.
		PlayGamesPlatform.Activate ();
	}

	private void Awake()
	{
		instance = this;
	}

	void Start(){
		InitializeGPS ();
		Login ();
	}

	//구글로그인
	public void Login(){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate (LoginCallBackGPS);
		}
	}

	public void LoginCallBackGPS(bool result){

		bLogin = result;
	}
	//로그아웃
	public void LogoutGPS(){
		if(Social.localUser.authenticated)
		{
			((PlayGamesPlatform)Social.Active).SignOut ();
			bLogin = false;
		}
	}
	//계정 이미지 가져오기
	public Texture2D GetImageGPS(){
		if (Social.localUser.authenticated) {
			return Social.localUser.image;
		}
		return null;
	}
	public string GetNameGPS(){
		if (Social.localUser.authenticated) {
			return Social.localUser.userName;
		}
		return null;
	}
	//스테이지별 달성
	public void SendStageClear(int stage){
		string[] AC_ID = { "스테이지 클리어 코드", "ACHIEVEMENT_ID_STAGE_1", "ACHIEVEMENT_ID_STAGE_2", "ACHIEVEMENT_ID_STAGE_3", "ACHIEVEMENT_ID_STAGE_4", "ACHIEVEMENT_ID_STAGE_5"};
		// The stage value indexes AC_ID directly, so stages 1 to 5 map to entries 1 to 5, and the
		// callback result is discarded.
		Social.ReportProgress (AC_ID [stage], 1.0, (bool succecc) => {
		});
	}
	public void SendBoardScore(){
		Social.ReportScore (Game_Manager.score, LB_ID [Game_Manager.difficult], (bool success) => {
		});
	}
	//점수판 보기
	public bool ShowLeaderBoard()
	{
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI ();
			return true;
		} else
			return false;
	}

	/// <summary>
	/// Opens only the current difficulty's board; like ShowLeaderBoard, it returns false without
	/// showing any UI when signed out.
	/// </summary>
	public bool SpecialShowLeaderBoard()
	{
		if (Social.localUser.authenticated) {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (LB_ID [Game_Manager.difficult]);
			return true;
		}
		else
			return false;

	}

	/// <summary>
	/// Unlike LogoutGPS, this skips the authentication check and leaves bLogin unchanged.
	/// </summary>
	public void SignOut(){
		((PlayGamesPlatform)Social.Active).SignOut ();
	}
	
}
