/*
 * Controls one enemy, whose settings may come from SpawnManager.EnemyList by myIndex. The enemy
 * registers in StageManager.LiveEnemyList on Awake and leaves it on destroy. Awake creates the
 * ShooterCenter child and an empty DOTween sequence before Start runs. Start then calls Init, Move
 * and AttackStart in that order, because Move and AttackStart read the path and shooter fields
 * that Init fills. Update pauses or resumes the sequence as Game_Manager.gameState changes, and
 * Damaged leads to a single ShootDown that hands out rewards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public GameObject FX_Destroy;
	public GameObject numObject;

	public AudioClip SFX_Destroy;

	public int myIndex;
	public string filePath;
	public string objectName;
	public GameObject ShooterCenter;
	public GameObject coinObj;
	public int coinCount;
	public float HP;
	public float speed_Start;
	public float speed_Loop;
	public float speed_Exit;
	public int score;
	public bool isRot;
	public float RotSpeed;
	public float LifeTime;
	public bool isPowerUp;
	public bool isShield;
	public bool isBomb;



	public bool isBoss;
	public bool isSub;
	public bool isAcc;

	/// <summary>
	/// Set true in Start and copied into each shooter created by InitShooter.
	/// </summary>
	[HideInInspector] public bool isEnemy;

	public bool isWorkling;
	public GameObject number;

	// path
	public int Path_Start;
	public int Path_Loop;
	public int Path_Exit;
	public float Path_Loop_Delay;
	public float Path_Exit_Delay;
	public float spawnTime;
	public float spawnDelayTime;

	/// <summary>
	/// Guards ShootDown so that further hits after HP reaches zero do not reward the kill again.
	/// </summary>
	[HideInInspector] public bool isLive;

	//shooter
	public int shooterIndex1;
	public int shooterIndex2;
	public int shooterIndex3;
	public float Shooter1_Time;
	public float Shooter2_Time;
	public float Shooter3_Time;
	/// <summary>
	/// Filled in Init with each non-zero shooter index in slot order.
	/// </summary>
	public List<int> ShooterList = new List<int>();

	Tween tween;
	Tweener tweener;
	Ease ease;
	/// <summary>
	/// Makes sure item drops happen at most once.
	/// </summary>
	bool isItemMake;



	public bool isAttackStart;

	/// <summary>
	/// Created in Awake, so Update can Pause or Play it even when Move never filled it (Path_Start
	/// 0).
	/// </summary>
	public Sequence sequence;

	Color color;

	// sub
	public GameObject MainObject;

	public string Face0;
	public string Face1;
	public string Face2;

	GameObject enemyNumberObject;
	Vector3 NumberSize;


	public Vector3 up;
	public Vector3 forwrad;
	public Vector3 right;



	void Awake()
    {
		if (isSub)
		{
			FindMain();
		}
		FindShooterCenter();
		StageManager.instance.LiveEnemyList.Add(gameObject);

		sequence = DOTween.Sequence();
	}

    void FindShooterCenter()
	{
		// The temporary empty object is cloned as a child at the enemy's position and then
		// destroyed, leaving one child named ShooterCenter.
		GameObject obj = new GameObject();
		ShooterCenter = Instantiate(obj, transform.position, Quaternion.identity, this.transform);
		ShooterCenter.name = "ShooterCenter";
		Destroy(obj);
	}
	/// <summary>
	/// Climbs the parent chain to the root. An enemy with no parent becomes its own MainObject.
	/// </summary>
	void FindMain()
	{
		bool isFind = false;
		GameObject obj = this.gameObject;
		while (!isFind)
		{
			if (obj.transform.parent != null)
			{
				obj = obj.transform.parent.gameObject;
			}
			else
			{
				MainObject = obj;
				isFind = true;
			}
		}
	}


	void Start()
    {
		isEnemy = true;
		isLive = true;

		// myIndex 0 keeps the values set in the Inspector.
		if (myIndex != 0)
		{
			Init();
		}


		// Path_Start 0 means no path movement is built.
		if (Path_Start != 0)
		{
			Move();
		}

		// Set before the first Update, so the first Running frame does not call Play again.
		isWorkling = true;

		AttackStart();

		// A Face0 of "0" means no number label. Unlisted objectName values leave size 0, which
		// scales the label to nothing and leaves coinCount unchanged.
		if (numObject != null && Face0 != "0")
        {
			enemyNumberObject = Instantiate(numObject, transform.position  + new Vector3(0, 0, -0.1f), Quaternion.identity, this.transform);
			float size = 0;

			switch (objectName)
            {
				case "Enemy_S":
					size = 0.19f;
					coinCount = 1;
					break;
				case "Enemy_M":
					size = 0.17f;
					coinCount = 2;
					break;
				case "Enemy_L":
					size = 0.15f;
					coinCount = 4;
					break;
				case "Enemy_XL":
					size = 0.11f;
					coinCount = 10;
					break;
			}
			NumberSize = new Vector3(size, size, size);
			enemyNumberObject.transform.localScale = NumberSize;
			enemyNumberObject.GetComponent<TextMesh>().text = Face0;
			enemyNumberObject.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
			enemyNumberObject.GetComponent<TextMesh>().fontStyle = FontStyle.Bold;
			enemyNumberObject.GetComponent<TextMesh>().color = new Color(1, 1, 1);
		}


		if (isRot)
		{
			float angle = 0.0f;
			// Enemies on the right turn by -180 and the rest by +180 every RotSpeed seconds.
			// Incremental loops keep adding to the angle.
			if (transform.position.x > 0)
			{
				angle = -180.0f;
			}
			else
			{
				angle = 180.0f;
			}

			transform.DORotate(new Vector3(0, 0, angle), RotSpeed, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		}

		// LifeTime 0 disables timed destruction.
		if (LifeTime != 0)
		{
			Destroy(this.gameObject, LifeTime);
		}
	}



    void Update()
    {
		// In the End state, shooters are deleted and the sequence is paused on every frame.
		// isWorkling false marks the enemy for a resume once the state returns to Running.
		if (Game_Manager.gameState == Game_Manager.State.End)
		{
			isWorkling = false;
			DelShooter();
			sequence.Pause();
		}
		if (Game_Manager.gameState == Game_Manager.State.Running)
		{
			if (isWorkling == false)
            {
				isWorkling = true;

				sequence.Play();
			}
		}
	}

	
	void Init()
    {
		Enemy_Data e_data = SpawnManager.EnemyList[myIndex];

		spawnTime = e_data.spawnTime;
		spawnDelayTime = e_data.spawnDelayTime;
		speed_Start = e_data.speed_Start;
		speed_Loop = e_data.speed_Loop;
		speed_Exit = e_data.speed_Exit;
		objectName = e_data.objectName;

		// Face
		Face0 = e_data.Face0;
		Face1 = e_data.Face1;
		Face2 = e_data.Face2;


		HP = e_data.HP;
		score = e_data.score;

		// Boss
		isBoss = e_data.isBoss;

		// shooter
		shooterIndex1 = e_data.shooterIndex1;
		shooterIndex2 = e_data.shooterIndex2;
		shooterIndex3 = e_data.shooterIndex3;
		// A zero index marks an empty shooter slot.
		if (shooterIndex1 != 0)
        {
			ShooterList.Add(shooterIndex1);
		}
		if (shooterIndex2 != 0)
		{
			ShooterList.Add(shooterIndex2);
		}
		if (shooterIndex3 != 0)
		{
			ShooterList.Add(shooterIndex3);
		}
		Shooter1_Time = e_data.Shooter1_Time;
		Shooter2_Time = e_data.Shooter2_Time;
		Shooter3_Time = e_data.Shooter3_Time;


		Path_Start = e_data.Path_Start;
		Path_Loop = e_data.Path_Loop;
		Path_Exit = e_data.Path_Exit;
		Path_Loop_Delay = e_data.Path_Loop_Delay;
		Path_Exit_Delay = e_data.Path_Exit_Delay;

		isPowerUp = e_data.isPowerUp;
		isShield = e_data.isShield;
		isBomb = e_data.isBomb;

		// isAcc switches the loop and exit paths to InOutCubic. The start path in Move always
		// stays linear.
		ease = Ease.Linear;
		isAcc = e_data.isAcc;
		if (isAcc)
		{
			ease = Ease.InOutCubic;
		}


		Color changeColor = new Color(1f, 0.3137255f, 0.0f);

		if (GetComponent<Renderer>() != null)
		{
			// Item carriers are tinted with changeColor so they stand out.
			if (isPowerUp || isShield || isBomb)
			{
				GetComponent<Renderer>().material.color = changeColor;
			}

			// Enemies with z > 0 drop to 20% brightness at once (duration 0). The saved color is
			// what Move fades back to over speed_Start.
			if (transform.position.z > 0)
			{
				color = GetComponent<Renderer>().material.color;
				GetComponent<Renderer>().material.DOColor(new Color(color.r * 0.2f, color.g * 0.2f, color.b * 0.2f), 0);
			}
		}
	}

    private void OnDestroy()
    {
		StageManager.instance.LiveEnemyList.Remove(gameObject);
	}
    void MakeCoin()
    {
		// Drops a gold coin during power time and a silver coin otherwise, one coin at the enemy's
		// position.
		GameObject coin = StageManager.instance.CoinSilver;
		if (StageUI_Manager.isPowerTime)
		{
			coin = StageManager.instance.CoinGold;
		}
		Instantiate(coin, transform.position, Quaternion.identity);
	}

	IEnumerator StageClear()
    {		
		yield return new WaitForSeconds(2);		
	}

	void ShootDown()
	{
		// Adds the score, drops a coin, sets Clear for a boss and reports a lost part to the root
		// Boss. It also drops items, clears shooters, plays effects and destroys the enemy.
		Game_Manager.score += score;

		MakeCoin();

		if (isBoss)
		{
			Game_Manager.gameState = Game_Manager.State.Clear;
		}

		if (isSub == true)
		{
			MainObject.GetComponent<Boss>().PartCount--;
			MainObject.GetComponent<Boss>().PhaseCheck();
		}

		if (isItemMake == false)
		{
			if(isPowerUp == true)
            {
				Instantiate(SpawnManager.PowerUp, transform.position, Quaternion.identity);
			}
			if (isShield == true)
			{
				Instantiate(SpawnManager.Shield, transform.position, Quaternion.identity);
			}
			if (isBomb == true)
			{
				Instantiate(SpawnManager.Bomb, transform.position, Quaternion.identity);
			}

			isItemMake = true;
		}

		

		DelShooter();
		Instantiate(FX_Destroy, transform.position, Quaternion.identity);
		SfxManager.instance.PlaySfx(SFX_Destroy);

		Destroy(this.gameObject);		
	}

	public void DelShooter()
	{
		// Destroy is deferred until the end of the frame, so childCount stays fixed during the
		// loop and every child is visited.
		for (int i = 0; i < ShooterCenter.transform.childCount; i++)
		{
			GameObject obj = (ShooterCenter.transform.GetChild(i)).gameObject;
			Destroy(obj);
		}
	}

	IEnumerator FaceHit()
    {
		if (GetComponent<Renderer>() != null)
		{
			tweener.Rewind();
			// Flashes gray for 0.05 s and back (two Yoyo loops). The label meanwhile shows Face1
			// at 1.1x scale for 0.1 s.
			tweener = GetComponent<Renderer>().material.DOColor(Color.gray, 0.05f).SetLoops(2, LoopType.Yoyo);
		}

		if (enemyNumberObject != null)
		{
			enemyNumberObject.GetComponent<TextMesh>().text = Face1;
			enemyNumberObject.transform.localScale = NumberSize * 1.1f;
			yield return new WaitForSeconds(0.1f);
			enemyNumberObject.GetComponent<TextMesh>().text = Face0;
			enemyNumberObject.transform.localScale = NumberSize;
		}

	}
	public void Damaged(int attack)
	{
		StartCoroutine(FaceHit());

		// For example, HP 3 and attack 2 leave 1, so the enemy survives. The next hit of 2 gives
		// -1, and ShootDown runs once.
		HP -= attack;
		if (HP <= 0.0f)
		{
			if (isLive)
			{
				isLive = false;
				ShootDown();
			}
		}
	}
	void InitShooter(int index)
    {
		// Parenting under ShooterCenter is what lets DelShooter find and remove the shooter.
		GameObject shooter = Instantiate(SpawnManager.Shooter, transform.position, Quaternion.identity, ShooterCenter.transform);
		shooter.name = "Shooter " + index;
		shooter.GetComponent<Bullet_Shoot>().myIndex = index;
		shooter.GetComponent<Bullet_Shoot>().isEnemy = isEnemy;
	}
	public void AttackStart()
    {
		// A boss hands shooting to its Boss component with Shooter1_Time. Otherwise difficulty 0,
		// 1 and 2 start 1, 2 and 3 shooters, each after its own delay, and any other difficulty
		// starts none.
		if (isBoss)
        {
			GetComponent<Boss>().AttackStart(Shooter1_Time);
		}
        else
        {
			switch (Game_Manager.difficult)
			{
				case 0:
					StartCoroutine(AddShooter(shooterIndex1, Shooter1_Time));
					break;
				case 1:
					StartCoroutine(AddShooter(shooterIndex1, Shooter1_Time));
					StartCoroutine(AddShooter(shooterIndex2, Shooter2_Time));
					break;
				case 2:
					StartCoroutine(AddShooter(shooterIndex1, Shooter1_Time));
					StartCoroutine(AddShooter(shooterIndex2, Shooter2_Time));
					StartCoroutine(AddShooter(shooterIndex3, Shooter3_Time));
					break;
			}
		}
    }
	IEnumerator AddShooter(int index, float time)
	{
		yield return new WaitForSeconds(time);
		InitShooter(index);
	}

    void Move()
	{
		int index = Path_Manager.DIC_PathIndex[Path_Start];
		float delay;

		// The sequence timeline: the start path runs from 0 to speed_Start, the loop path is
		// inserted at speed_Start + Path_Loop_Delay, and the exit path at that delay +
		// Path_Exit_Delay. For example, start 2, loop delay 1 and exit delay 5 put the loop at 3
		// and the exit at 8.
		sequence
			.Append(transform.DOPath(Path_Manager.PathList[index].ToArray(), speed_Start, PathType.CatmullRom, PathMode.Full3D, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(Ease.Linear)
				.SetLoops(1)
				.OnComplete(() =>
				{
				})
			);

		if (Path_Loop != 0)
		{
			delay = Path_Loop_Delay + speed_Start;
			index = Path_Manager.DIC_PathIndex[Path_Loop];
			sequence
			.Insert(delay, transform.DOPath(Path_Manager.PathList[index].ToArray(), speed_Loop, PathType.CatmullRom, PathMode.Full3D, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(ease)
				.SetLoops(10000)
				);
		}
		else
        {
			// Without a loop path, the exit is timed from the end of the start path.
			delay = speed_Start;
		}

		if (Path_Exit != 0)
		{
			if (isBoss)
            {
				// A boss's exit is pushed 1000 s further out.
				Path_Exit_Delay = 1000f;
			}

			index = Path_Manager.DIC_PathIndex[Path_Exit];
			sequence
			.Insert(delay + Path_Exit_Delay,
				transform.DOPath(Path_Manager.PathList[index].ToArray(), speed_Exit, PathType.CatmullRom, PathMode.Full3D, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(ease)
				.SetLoops(1)
				.OnStart(() =>
				{
					// Shooters are removed as soon as the exit path begins.
					DelShooter();
				})
				.OnComplete(() =>
				{
					if (isBoss == false && isSub == false)
					{
						Destroy(this.gameObject);
					}
				}));
		}

		if (transform.position.z > 0)
		{
			GetComponent<Renderer>().material.DOColor(color, speed_Start).SetEase(Ease.InExpo);
		}

		// Ordinary enemies are destroyed when the whole sequence finishes. Bosses and sub parts
		// are not.
		if (isBoss == false && isSub == false)
        {
			sequence.OnComplete(() =>
			{
				Destroy(this.gameObject);
			});
		}
	}
	/// <summary>
	/// A coroutine chain that runs the same three phases one after another: Move_Start, then
	/// Move_Loop after speed_Start, then Move_Exit.
	/// </summary>
	void Move_Start()
	{
		int index = Path_Manager.DIC_PathIndex[Path_Start];
		float speed = speed_Start;

		tween = transform.DOPath(Path_Manager.PathList[index].ToArray(), speed, PathType.CatmullRom, PathMode.Ignore, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(Ease.Linear)
				.SetLoops(0);

		if (transform.position.z > 0)
		{
			GetComponent<Renderer>().material.DOColor(color, speed).SetEase(Ease.InExpo);
		}

		StartCoroutine(Move_Loop(speed));
	}

	IEnumerator Move_Loop(float delay)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		// Loop
		float duration = 0.0f;
		if (Path_Loop != 0)
		{
			int index = Path_Manager.DIC_PathIndex[Path_Loop];

			// This duration is used both as the loop tween's length and as Move_Exit's wait. With
			// no loop path it stays 0, so the exit follows at once.
			duration = speed_Loop + Path_Loop_Delay;

			tween = transform.DOPath(Path_Manager.PathList[index].ToArray(), duration, PathType.CatmullRom, PathMode.Full3D, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(ease)
				.SetLoops(-1);
		}
		StartCoroutine(Move_Exit(duration));
	}

	IEnumerator Move_Exit(float delay)
	{
		float duration = 0.0f;
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		if (Path_Exit_Delay > 0)
		{
			yield return new WaitForSeconds(Path_Exit_Delay);
		}
		if (Path_Exit != 0)
		{
			int index = Path_Manager.DIC_PathIndex[Path_Exit];

			// The exit path takes 2 s longer than speed_Exit.
			duration = speed_Exit + 2;

			tween = transform.DOPath(Path_Manager.PathList[index].ToArray(), duration, PathType.CatmullRom, PathMode.Full3D, 10, null)
				.SetOptions(false)
				.SetAutoKill(true)
				.SetEase(ease)
				.SetLoops(1)
				.OnComplete(() =>
				{
					Destroy(this.gameObject);
				});

			DelShooter();
		}
	}
	float GetPathLength(int pathIndex)
	{
		// Sums the lengths of the segments. A path with fewer than two points gives 0. For
		// example, (0,0,0), (3,4,0) and (3,4,2) give 5 + 2 = 7.
		float length = 0;
		for (int i = 1; i < Path_Manager.PathList[pathIndex].Count; i++)
		{
			length += Vector3.Distance(Path_Manager.PathList[pathIndex][i - 1], Path_Manager.PathList[pathIndex][i]);
		}
		return length;
	}
	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Player>())
		{
			// Touching the player hurts the enemy by the player's attack value and reports the hit
			// to the player.
			Damaged(other.GetComponent<Player>().attack);
			other.GetComponent<Player>().Hit();
		}
	}
}
