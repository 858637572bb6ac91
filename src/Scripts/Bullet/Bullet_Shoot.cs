/*
 * Fires bullet patterns from a shooter, using inspector values or, when myIndex is non-zero,
 * values copied from Shooter_Manager. Start derives the nested timings and starts Fire, which
 * launches FireBullet every shootDelay. Each of BulletCount volleys starts CircleShoot to fan out
 * CircleShootWay directions, each running DoubleShoot to spawn OneShootBulletCount bullets side by
 * side. Update stops firing when the game ends or clears and restarts Fire once it is running
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet_Shoot : MonoBehaviour
{
    public int myIndex;
    //지속시간
    public float 발사시간;
    //발사체가 
    public bool isAim;
    //발사체 속도
    public float 발사체속도;

    //좌우 총알 발사 시간
    public float DoubleDuration;
    //원거리 발사 시간
    public float CircleDuration;
    public float DoubleDelay;
    public float CircleDelay;

    //발사할 것인지
    public bool isFire;
    //위에 몇 갠지 리소스 주소
    public GameObject BulletObject;
    public string BulletName;
    //총알 갯수
    [Range(1, 100)]
    public int BulletCount;

    //발사 간격
    public float fireDuration;
    //발사 방향 벡터
    public Vector3 centerWay;


    //원거리 발사 시에 각도를 줄 것인지
    public int shootAngle;

    //좌(하)우(상이냐)
    [HideInInspector]
    public bool isRight;
    public bool isDoubleShoot;
    public bool isCircleShoot;
    public int CircleShootWay;

    public float bulletBetweenDistance;
    public float fireDelay;
    //하나 발사하고 데미 차이
    [HideInInspector]
    public float bulletBetweenAngle;
    public int OneShootBulletCount;
    public float shootDelay;

    //발사 시작 방향
    public Vector3 startShootWay;
    [HideInInspector]
    public Vector3 shootWay;
    [HideInInspector]
    public bool isEnemy;
    public int attack;
    public bool isAttack;
    private float shootTimer;
    public string sfxName;
    public float FireCycleTime;
    public GameObject ParentObject;

    private void Awake()
    {
        shootTimer = 발사시간;
        // Needs at least two ancestors. FireBullet marks bullets as enemy when this object has an
        // Enemy and uses its up axis as the default direction.
        ParentObject = transform.parent.parent.gameObject;
    }
    private void Start()
    {
        //파일 인덱스가 0보다 클 경우 (Shooter_Manager 사용 시) 정보를 가져옴
        if (myIndex != 0)
        {
            // Overwrites the inspector settings before the timings below are derived from them.
            Init(); 
        }

        //기본 발사 횟수는 1
        if (isDoubleShoot == true && OneShootBulletCount == 0)
        {
            // Without double shot, each direction fires exactly one bullet; with it, a count of 0
            // is raised to 1.
            OneShootBulletCount = 1;
        }
        if (isDoubleShoot == false)
        {
            OneShootBulletCount = 1;
        }
        //한번 튀어나가는데 소요되는 시간 
        DoubleDelay = 0;
        CircleDelay = 0;
        fireDelay = 0;
        shootDelay = 0;
        
        //한번에 발사하는 총알 case 여부 더블샷일 떄 2개 이상 발사
        if (isDoubleShoot == true)
        {
            if (OneShootBulletCount > 1)
            {
                // The gap between side-by-side bullets applies only when more than one is fired.
                DoubleDelay = DoubleDuration;
            }
        }

        //한번에 발사하는 경우의 수 
        if (isCircleShoot == true)
        {
            if (CircleShootWay > 1)
            {
                // One fan direction lasts its own duration plus the time its double shot takes:
                // CircleDuration 0.2, DoubleDelay 0.1 and 3 bullets give 0.5.
                CircleDelay = CircleDuration + DoubleDelay * OneShootBulletCount;
            }
        }

        //총알이 나가기까지 딜레이
        //만약 원형 샷일 경우 
        if (isCircleShoot == true)
        {
            // One volley spans fireDuration plus every fan direction: fireDuration 0.3,
            // CircleDelay 0.5 and 4 ways give a fireDelay of 2.3.
            fireDelay = fireDuration + CircleDelay * CircleShootWay;
        }
        //원형 샷이 아닐 경우 (더블샷일 경우)
        else 
        {
            // Without a fan, a volley is fireDuration plus the double-shot gap. shootDelay below
            // is then 발사시간 plus BulletCount volleys, for example 1 + 0.4 × 5 = 3 seconds. Fire
            // waits this long between volleys, and Boss subtracts 발사시간 from it to set the
            // shooter's lifetime.
            fireDelay = fireDuration + DoubleDelay;
        }
        //슛딜레이
        shootDelay = 발사시간 + fireDelay * BulletCount;

        // isAttack true keeps Update from starting a second Fire, and starting Fire by name lets
        // StopCoroutine("Fire") stop it.
        isAttack = true;
        //발사 시작
        StartCoroutine("Fire");
    }

    void Update()
    {
        // End stops every coroutine, while Clear stops only Fire, so volleys already in progress
        // finish; either way, Running restarts Fire.
        if (Game_Manager.gameState == Game_Manager.State.End)
        {
            isAttack = false;
            StopAllCoroutines();
        }
        if (Game_Manager.gameState == Game_Manager.State.Clear)
        {
            isAttack = false;
            StopCoroutine("Fire");
        }
        if (Game_Manager.gameState == Game_Manager.State.Running)
        {
            if (isAttack == false)
            {
                isAttack = true;
                StartCoroutine("Fire");
            }
        }
    }

    private void Init()
    {
        if (myIndex != 0)
        {
            // myIndex is mapped through DIC_ShooterIndex to a list position; an index missing from
            // the dictionary throws.
            var target = Shooter_Manager.ShooterList[Shooter_Manager.DIC_ShooterIndex[myIndex]];
            발사시간 = target.발사시간;
            발사체속도 = target.발사체속도;
            isAim = target.isAim;
            isCircleShoot = target.isCircleShoot;
            isDoubleShoot = target.isDoubleShoot;

            BulletName = target.BulletName;
            BulletCount = target.BulletCount;

            fireDuration = target.fireDuration;
            centerWay = target.centerWay;
            shootAngle = target.shootAngle;
            attack = target.attack;
            OneShootBulletCount = target.OneShootBulletCount;
            CircleShootWay = target.CircleShootWay;
            bulletBetweenDistance = target.bulletBetweenDistance;

            CircleDuration = target.CircleDuration;
            DoubleDuration = target.DoubleDuration;
            sfxName = target.sfxName;

            // Resources.Load returns null for an unknown BulletName, which leaves BulletObject
            // null.
            BulletObject = (GameObject)Resources.Load(BulletName);
        }

    }

    IEnumerator Fire()
    {
        // 발사
        while (true)
        {
            isRight = false;
            // Shooters at x ≥ 0 count as on the right, which flips the fan direction in CircleSet.
            if (transform.position.x >= 0)
            {
                isRight = true;
            }

            StartCoroutine(FireBullet());
            yield return new WaitForSeconds(shootDelay);
        }
    }

    private void AimSet()
    {
        if (isAim == true)
        {
            // For an enemy shooter this returns the player. The normalized offset replaces
            // startShootWay, so aiming overrides centerWay.
            GameObject targetObject = BulletObject.GetComponent<Bullet>().TargetSearch(isEnemy);
            if (targetObject != null)
            {
                Vector3 targetPos = targetObject.transform.position;
                startShootWay = Vector3.Normalize(targetPos - transform.position);
            }
        }
    }

    private void CircleSet()
    {
        if (isCircleShoot == true)
        {
            // 원형으로 발사되는 샷 갯수만큼 총알 발사 
            float zAngle = shootAngle / 2f;
            //한개에 몇도 사이로 발사 할 것인지.
            bulletBetweenAngle = (float)shootAngle / (float)(CircleShootWay - 1);
            //오른쪽이 true
            if (isRight == false)
            {
                // The fan starts half of shootAngle off centre and steps by
                // shootAngle/(CircleShootWay-1) toward the other side. With 60 degrees and 3 ways
                // on the right, it starts at +30 and steps -30, giving 30, 0 and -30; on the left
                // the signs swap.
                zAngle = -zAngle;
            }
            startShootWay = Quaternion.Euler(0, 0, zAngle) * startShootWay;
            if (isRight == true)
            {
                bulletBetweenAngle = -bulletBetweenAngle;
            }
        }
    }

    IEnumerator DoubleShoot(float DoubleDelay)
    {
        int iMax = 1;
        //단일 발사가 아닐 경우 OneShootBulletCount 만큼 발사 
        if (isDoubleShoot == true)
        {
            iMax = OneShootBulletCount;
        }
        //더블샷 시작 
        for (int i = 0; i < iMax; i++)
        {
            // Bullets are centred on the shooter's x and spaced bulletBetweenDistance apart: 3
            // bullets at 0.5 from x 0 start at -0.5, 0 and 0.5.
            float startX = transform.position.x - (((float)OneShootBulletCount - 1) / 2) * bulletBetweenDistance + i * bulletBetweenDistance;
            float startY = transform.position.y;
            Vector3 postion = new Vector3(startX, startY, 0);
            // Enemy bullets are held back during power time, but the delays still run.
            if (StageUI_Manager.isPowerTime == true && isEnemy == true )
            {
            }
            else
            {
                PlayShootSFX();
                FireEnemy(postion);
            }
            // After the last bullet, the shared shootWay turns by one fan step. CircleDelay covers
            // all of these waits, which lets the turn land before the next direction fires.
            if (DoubleDelay > 0)
            {
                yield return new WaitForSeconds(DoubleDelay);
            }
        }
        // 한 번 각도 조절
        shootWay = Quaternion.Euler(0, 0, bulletBetweenAngle) * shootWay;
    }

    IEnumerator CircleShoot(float CircleDelay, float DoubleDelay)
    {
        int jMax = 1;
        //원 샷 발사 아닐 경우 CircleShootWay 만큼 발사 
        if (isCircleShoot == true)
        {
            jMax = CircleShootWay;
        }
        // Each direction runs DoubleShoot as its own coroutine, and the wait here spaces the
        // directions apart.
        for (int j = 0; j < jMax; j++) // 갯수
        {
            //더블샷이면
            StartCoroutine(DoubleShoot(DoubleDelay));
            //원형 다음 샷이 발사될 때 까지 기다림 (더블샷 딜레이는 DoubleShoot 함수에서)
            if (CircleDelay > 0)
            {
                yield return new WaitForSeconds(CircleDelay);
            }
        }
    }

    IEnumerator FireBullet()
    {
        int fireCount = 0;
        while (fireCount < BulletCount) // 갯수
        {
            // isEnemy only ever switches to true here.
            if (ParentObject.GetComponent<Enemy>())
            {
                isEnemy = true;
            }

            //발사하는 방향을 벡터를 구함
            startShootWay = centerWay;
            // A zero centerWay means firing along the owner's up axis, reversed for enemies.
            if (centerWay == Vector3.zero)
            {
                startShootWay = ParentObject.transform.up;
                if (isEnemy == true)
                {
                    startShootWay = -ParentObject.transform.up;
                }
            }

            //조정사항들
            AimSet();
            CircleSet();

            //기준이 되는 발사 방향을 재정의
            shootWay = startShootWay;
            StartCoroutine(CircleShoot(CircleDelay, DoubleDelay));

            //발사 시간이 걸리면 그 만큼 지연하고 반복;
            if (fireDelay > 0)
            {
                // Volley spacing uses real time, unlike the other waits, so Time.timeScale does
                // not stretch it.
                yield return new WaitForSecondsRealtime(fireDelay);
            }
            ++fireCount;
        }
        //돌아가면 right가 false가 되서 못쏜다. 
        isRight = false;
    }

    void FireEnemy(Vector3 startPosition)
    {
        // Uses the same z offsets as Bullet: -0.1 for enemy bullets and 0.1 for player bullets.
        float z = 0.1f;
        //적은 -0.1f
        if (isEnemy)
        {
            z = -0.1f;
        }
        Vector3 zPos = new Vector3(0, 0, z);
        
        //총알 instantiate하고 방향 정보 넘겨주기
        GameObject bullet = Instantiate(BulletObject, startPosition + zPos, Quaternion.identity);
        // A prefab without Bullet still spawns but receives none of these values.
        if (bullet.GetComponent<Bullet>() != null)
        {
            bullet.GetComponent<Bullet>().isEnemy = isEnemy;
            bullet.GetComponent<Bullet>().speed = 발사체속도;
            bullet.GetComponent<Bullet>().Attack = attack;
            bullet.GetComponent<Bullet>().bulletWay = shootWay;
        }
    }
    private void PlayShootSFX()
    {
        // An empty name or "0" means no sound; otherwise the clip is loaded from Sounds/SFX on
        // every shot.
        if (sfxName != string.Empty && sfxName != "0")
        {
            AudioClip sfx = (AudioClip)Resources.Load("Sounds/SFX/" + sfxName);
            SfxManager.instance.PlaySfx(sfx);
        }
    }

    private void OnDestroy()
    {
    }
}
