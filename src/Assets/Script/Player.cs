using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Player : MonoBehaviour {
	
	#region Public 필드

	public GameObject fx_Destroy;//플레이어 이펙트

	public GameObject ShieldObject;//방패

	public GameObject fx_Hit;//히트 이펙트

	public GameObject scoreText;

	public AudioClip SFX_Start;

	public AudioClip SFX_Clear;

	public AudioClip SFX_Hit;

	public AudioClip SFX_Destroy;

	public int startPowerCount; //초기 파워

	public int itemScore;

	public float moveSpeed;

	Vector3 initPlayerPos;

	#endregion

	#region Instance부분 ( 슈터, 보조슈터, 방패, 슈터센터 )
	//Instance변수
	public static Player instance;
	
	public GameObject Shooter_Main;

	public GameObject Shooter_Sub; //보조 슈터 

	public GameObject Shooter_Shield;

	public GameObject ShooterCenter; //생성된 슈터의 부모

	public bool isGod;//무적 상태 확인

	//슈터의 타입을 저장
	[HideInInspector]
	public ShooterType shooterType;
	//Tyep 별 슈터 
	public List<GameObject> Shooters = new List<GameObject>();
	
	public enum ShooterType{
		Type1,//플레이어 기본슈터
		Type2,//1단계 파워 UP슈터
		Type3//2단계 파워 UP슈터
	};
	
	//생성된 보조 쉴드의 리스트
	public List<GameObject> shieldList = new List<GameObject>();

	public int nowShieldCount;//쉴드 갯수
	#endregion
	
	#region 기타
	//God모드 효과
	private Tweener tweener;

	[HideInInspector]
	bool isClear = false;

	public int attack;
	
	#endregion
	
	#region 터치 속성 (컨트롤 부분 )

	[HideInInspector]
	public bool isControl;//모드 확인 ( true -> 조종모드)

	public int maxShield;
	public int maxPower;

	public int startShieldCount = 2;
	public int startBombCount = 2;

	public float powerShotTime;//파워슛 유지 시간

	public Camera stageCamera;

	public Touch playerTouch;

	public Vector2 touchPos; // 터치한 현재 위치

	public Vector2 StartTouchPos; //뗏을때의 위치

	public Vector3 diffPos; //이동거리 터치했을때의 터치 한 마지막 위치 - 처음 위치

	public bool isTouchOn; //터치여부

	public int touchCheckCount;
	#endregion
	
	void Awake () {
		// TouchBlock stays on until the intro move in PlayerInit finishes.
		StageUI_Manager.instance.TouchBlock.gameObject.SetActive (true);
		instance = this;
		initPlayerPos = transform.position;
		isControl = false;
		FindShooterCenter ();
		// Taken from Game_Manager.playerPower so a retry starts with the same base power.
		startPowerCount = Game_Manager.playerPower;//retry 대비
		StartCoroutine (PlayerInit ());

	}
	
	/// <summary>
	/// 부모 SooterCenter를 생성하고 초기화한다
	/// </summary>
	void FindShooterCenter(){
		GameObject temp = new GameObject ();
		ShooterCenter = Instantiate (temp, transform.position, Quaternion.identity, transform);
		ShooterCenter.name = "ShooterCenter";
		Destroy (temp);
		stageCamera = Camera.main;
	}

	void Start(){

		isTouchOn = false;

	}


	
	void Update () {

		if (isControl) {

			if(Input.touchCount > 0){//터치 했을 경우
				Move ();
			}else{
				isTouchOn = false;
			}
		} else {
		}

		if (Game_Manager.gameState == Game_Manager.State.Clear && !isClear) {
			StartCoroutine (StageClear ());
		}
		
	}

	/// <summary>
	/// 시작 연출 부분 ( ready 연출포함 )
	/// </summary>
	IEnumerator PlayerInit(){

		isClear = false;

		yield return new WaitForSeconds (0.5f);

		InitShooter ();//슈터 초기화 슈터 개수를 저장
		InitShield ();
		InitBomb ();
		// Cleared only after the three Init calls, which read isNewGame to choose between starting
		// values and carried-over counts.
		Game_Manager.isNewGame = false;

		// A continued life starts invincible; isContinue is cleared after InitShield and InitBomb
		// have already read it.
		if (Game_Manager.isContinue) {
			StartCoroutine (God ());
			Game_Manager.isContinue = false;
		}

		float startDuration = SFX_Start.length;
		transform.DOMove (new Vector3 (0, -4, 0), startDuration).SetEase (Ease.OutBack);
		SfxManager.instance.PlaySfx (SFX_Start);
		// Control starts only once the intro move and start sound have finished.
		yield return new WaitForSeconds (startDuration);
		isControl = true;
		StageUI_Manager.instance.TouchBlock.gameObject.SetActive (false);
	}

	public void InitShooter(){
		AddShooter (0, true);
		InitPower ();
	}

	void InitPower(){
		int powerCount = startPowerCount;
		if (!Game_Manager.isNewGame) {
			// Reset to 0 because each PowerUp call below increments it again. Without the reset
			// the count would double.
			powerCount = Game_Manager.playerPowerUpCount;
			Game_Manager.playerPowerUpCount = 0;
		}

		for (int i = 0; i < powerCount; i++) {
			PowerUp (0);
		}
	}

	void InitShield(){
		int shieldCount = Game_Manager.playerShieldCount;
		// Zeroed for the same reason as in InitPower: AddShield re-increments it once per shield.
		Game_Manager.playerShieldCount = 0;

		if (Game_Manager.isContinue || Game_Manager.isNewGame) {
			shieldCount = startShieldCount;
		} 
		for (int i = 0; i < shieldCount; i++) {
			AddShield (0);
		}
	}

	void InitBomb(){
		if (Game_Manager.isContinue || Game_Manager.isNewGame) {
			Game_Manager.playerPowerShotCount = startBombCount;
		}
		StageUI_Manager.instance.BombCountUpdate();
	}

	/// <summary>
	/// 승리 연출로서 플레이어가 올라간다.
	/// </summary>
	IEnumerator StageClear(){
		isClear = true;
		// Removing ShooterCenter also removes every shooter parented under it, so firing stops
		// during the clear sequence.
		Destroy (ShooterCenter);

		yield return new WaitForSeconds (3);
		isControl = false;
		float duration = SFX_Clear.length;
		transform.DOMove (new Vector3 (0, 15, 0) + transform.position, duration).SetEase(Ease.InBack);
		yield return new WaitForSeconds (duration);

	}

	void AddShooter(int index, bool isMainShooter){
		if (ShooterCenter != null) {

			if(isMainShooter)
			{
				Shooter_Main = Instantiate (Shooters [index], transform.position, Quaternion.identity, ShooterCenter.transform);
			}
			else
			{
				Shooter_Sub = Instantiate (Shooters [index], transform.position, Quaternion.identity, ShooterCenter.transform);				
			}
		} else {
			Debug.Log("플레이어 슈터센터 못찾음");
		}
	}

	public void PowerShot()
	{
		// Example with powerShotTime 3: the sub shooter is destroyed at 3.1 s, isPowerTime clears
		// at 3.2 s, and the main shooter returns at 3.4 s.
		Game_Manager.playerPowerShotCount--;

		AddShooter (1, false);
		Destroy (Shooter_Main);
		Destroy (Shooter_Sub, powerShotTime + 0.1f);

		StartCoroutine (ResetShooter ());
	}

	/// <summary>
	/// 기존 슈터 제거 첫번째 슈터 설정
	/// </summary>
	/// <returns>The shooter.</returns>
	IEnumerator ResetShooter()
	{
		yield return new WaitForSeconds (powerShotTime + 0.2f);
		StageUI_Manager.isPowerTime = false;
		yield return new WaitForSeconds (0.2f);
		// Rebuilds the main shooter. Because isNewGame is already false, InitPower reapplies
		// playerPowerUpCount.
		InitShooter ();
	}


	/// <summary>
	/// 플레이어가 이동함 == 제어 모드에서만 가능
	/// </summary>
	void Move(){


		#region 이동 

		//검지로 이동
		for (int i = 0; i < Input.touchCount; i++) {

			// Uses the first touch that is not over UI; touches on buttons never move the player.
			if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(i)){
				playerTouch = Input.GetTouch (i);

				if(!isTouchOn)
				{
					// position minus deltaPosition is the touch point of the previous frame.
					StartTouchPos = playerTouch.position - playerTouch.deltaPosition;
					isTouchOn = true;
				}

				break;
			}

		}

		//자연스러운 이동을 만들기 위해 phase 부분을 이동거리만큼 업데이트

		switch(playerTouch.phase)	//터치 상황체크
		{ 
			case TouchPhase.Began:	//시작 터치 좌표 체크
				StartTouchPos = playerTouch.position - playerTouch.deltaPosition;	
				break;
			case TouchPhase.Moved:	//움직이는 터치 좌표 체크
				// Screen movement since the last recorded point. StartTouchPos then advances so
				// that each frame adds only its own step.
				diffPos = playerTouch.position - playerTouch.deltaPosition - StartTouchPos;
				StartTouchPos = playerTouch.position - playerTouch.deltaPosition;
				break;
			default:				//그 외일때
				diffPos = Vector2.zero;
				break;
		}
		// moveSpeed turns the touch movement in pixels into world units.
		diffPos = diffPos*moveSpeed; //(터치이동 좌표) * (플레이어 이동속도)
		// The player tilts only when the step exceeds 0.1 units, so small jitter keeps it level.
		if(diffPos.x < -0.1f)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
		}else if(diffPos.x > 0.1f)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, -45, 0));
		}else{
			transform.rotation = Quaternion.identity;
		}
		transform.position += diffPos;//이동
		float clampX = Mathf.Clamp(transform.position.x, -3.3f, 3.3f);
		float clampY = Mathf.Clamp(transform.position.y, -5.5f, 5.5f);
		
		// z is forced to 0 so the player stays on the play plane.
		transform.position = new Vector3(clampX, clampY, 0); //화면 영역 벗어나지 않게 고정

		#endregion

	}

	/// <summary>
	/// power 획득
	/// </summary>
	public void PowerUp(int score) 
	{
		
		// Once maxPower is reached, a pickup gives only the floating itemScore text.
		if (Game_Manager.playerPowerUpCount < maxPower)
		{
			if(shooterType == ShooterType.Type1)  //Type1슈팅
			{
				//슈팅한번에 나가는 탄의 개수를 증가한다.
				if(Shooter_Main != null)
				{
					Shooter_Main.GetComponent<Bullet_Shoot>().OneShootBulletCount++;
				}
			}
			else if(shooterType == ShooterType.Type2)
			{
			}
			Game_Manager.playerPowerUpCount++;
		}
		else
		{
			ShowScore (itemScore);
		}
	}

	/// <summary>
	/// shield 획득
	/// </summary>
	public void AddShield(int score)
	{
		if (nowShieldCount < maxShield) {
			float rotAngle = 0;
			// Each slot gets its own orbit angle; counts beyond 4 fall back to 0.
			switch(nowShieldCount)//회전값 지정
			{
				case 0:
					rotAngle = 0;
					break;
				case 1:
					rotAngle = 130;
					break;
				case 2:
					rotAngle = -130;
					break;
				case 3:
					rotAngle = -75;
					break;
				case 4:
					rotAngle = -75;
					break;
			}
			GameObject obj = Instantiate (ShieldObject, transform.position, Quaternion.identity, transform);//플레이어가 갖고 있는 실드 생산
			obj.GetComponent<Shield>().rotAngle = rotAngle;
			//탄생 연출
			obj.transform.DOScale(2, 0.5f).SetEase(Ease.InOutQuint);
			shieldList.Add (obj);//리스트에 저장
			nowShieldCount++;
			Game_Manager.playerShieldCount++;
		} else {
			ShowScore(itemScore);
		}
	}

 	/// <summary>
	/// 파워 샷 개수
	/// </summary>
	public void GetPowerShot(int score) 
	{
		
		if (Game_Manager.playerPowerShotCount < Game_Manager.playerPowerShotMax)
		{
			Game_Manager.playerPowerShotCount++;
			StageUI_Manager.instance.BombCountUpdate ();
		}
		else
		{
			ShowScore (itemScore);
		}
	}

	/// <summary>
	/// 특정 아이템을 획득했을 때 띄우는 스코어
	/// </summary>
	public void ShowScore(int score)
	{
		GameObject obj = Instantiate(scoreText, transform.position, Quaternion.identity);
		obj.GetComponent<TextMesh>().text = score.ToString();
		obj.transform.DOMoveY(1f, 0.7f).SetEase(Ease.OutSine).SetRelative();
		obj.GetComponent<Renderer>().material.DOColor(Color.yellow, 0.1f).SetLoops(-1, LoopType.Yoyo);
		Destroy(obj, 1);
	}

	/// <summary>
	/// 보조 실드 제거
	/// </summary>
	void DelShield()
	{

		if (nowShieldCount > 0)
		{
			// Removes the shield added last; the list and both counters must shrink together.
			Destroy(shieldList[nowShieldCount - 1]);
			shieldList.RemoveAt(nowShieldCount - 1);
			nowShieldCount--;
			Game_Manager.playerShieldCount--;
		}
	}

	/// <summary>
	/// 플레이어가 피격당함
	/// </summary>
	public void Hit()
	{
		//테스트 && 게임도중(게임 끝나고 맞는거 방지) && 무적상태가 아닐때
		if(!Game_Manager.instance.isTest && Game_Manager.gameState == Game_Manager.State.Running && !isGod)
		{
			if(nowShieldCount > 0)
			{
				Damaged();
			}
			else
			{
				DestroyPlayer();
			}
		}
		
	}

	/// <summary>
	/// 플레이어 파괴 됐을 시 각종 파편 생성, 사라짐, 마지막 파편 생성함
	/// </summary>
	void DestroyPlayer(){
		//파워업 아이템 생성
		for (int i = Mathf.Min (Game_Manager.playerPowerUpCount + 1, maxPower), j = 0; j < i; j++) {
			Instantiate(SpawnManager.PowerUp, transform.position, Quaternion.identity);
		}
		Game_Manager.playerPowerUpCount = 0;
		Game_Manager.playerShieldCount = 0;

		//쉴드 아이템 생성
		int r = (int)Random.Range(0f, 1.99f);
		if (r > 0)
		{
			Instantiate(SpawnManager.Shield, transform.position, Quaternion.identity);
		}

		//폭탄 아이템 생성
		for(int i = Game_Manager.playerPowerShotCount, j = 0; j < i; j++)
		{
			Instantiate(SpawnManager.Bomb, transform.position, Quaternion.identity);
		}
		Game_Manager.playerPowerShotCount = 0;
		// Setting End makes Game_Manager.Update start the GameOver coroutine.
		Game_Manager.gameState = Game_Manager.State.End;
		StageUI_Manager.isPowerTime = false;
		Destroy(gameObject);
		// Destroy takes effect only at the end of the frame, so transform.position is still usable
		// here.
		Instantiate(fx_Destroy, transform.position, Quaternion.identity);
		SfxManager.instance.PlaySfx (SFX_Destroy);
	}

	void Damaged()
	{
		Instantiate (fx_Hit, transform.position, Quaternion.identity);//피격 이펙트 생성
		SfxManager.instance.PlaySfx (SFX_Hit);
		stageCamera.DOShakePosition(0.1f, 0.4f, 10, 90, true);
		// The temporary shield shows only on difficulties 0 and 1.
		if (Game_Manager.difficult < 2) {
			GameObject shield = Instantiate (Shooter_Shield, ShooterCenter.transform.position, Quaternion.identity, ShooterCenter.transform);
			Destroy (shield, 1);
		}
		DelShield ();//보조 실드 제거
		StartCoroutine (God ());//무적 연출 시작
		StartCoroutine (RedPlane ());

	}



	IEnumerator RedPlane()
	{
		for( int i = 0; i < 1; i++)
		{
			StageManager.instance.RedPlane.SetActive (true);
			yield return new WaitForSeconds (.05f);
			StageManager.instance.RedPlane.SetActive (false);
		}
	}
	
	/// <summary>
	/// 무적상태 돌입
	/// 무적상태 이벤트 => 반짝이기, 보라색 이펙트, 
	/// </summary>
	IEnumerator God()
	{
		isGod = true;


		float durationTime = 0.25f;
		int count = 12;
		// 12 yoyo loops of 0.25 s last 3 s. The extra step gives 3.25 s of invincibility in total.
		float time = durationTime * (count + 1);
		tweener = transform.FindChild ("Core").GetComponent<Renderer> ().material.DOColor (Color.red, durationTime).SetLoops (count, LoopType.Yoyo);

		
		for(int i=0; i<shieldList.Count;i++)
		{
			shieldList[i].GetComponent<Shield>().God();
		}

		yield return new WaitForSeconds (time);
		isGod = false;//무적 해제
	}
}
