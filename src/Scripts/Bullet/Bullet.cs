/*
 * Moves a fired bullet along bulletWay with a straight tween and handles its hits. Bullet_Shoot
 * sets isEnemy, speed, Attack and bulletWay right after Instantiate, before Start picks a z offset
 * and begins the move, optionally re-aiming every chaseUpdateTime. Enemy bullets hurt the Player
 * and player bullets damage Enemy objects, both going through DestroyBullet. Leaving the view or
 * touching Border destroys a bullet outright.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Bullet : MonoBehaviour
{
    //총알 공격력
    [HideInInspector]
    public int Attack;
    public GameObject fx_Destroy;
    public AudioClip SFX_Hit;

    //내 총알인지 적 총알인지
    [HideInInspector]
    public bool isEnemy;
    //타겟팅 할 타겟의 태그 (와닿으면 없애주기 위해)
    [HideInInspector]
    public string targetTag;

    //적 총알은 -0.1f를 해줘서 포지션에서 판단하겠다. 
    [HideInInspector]
    private float z;
    private Vector3 zPos;

    DG.Tweening.Tweener t;
    public bool isChase;
    public float chase_Rot_Max;
    public float chaseUpdateTime;
    public bool isBomb;
    public bool isPenetration;
    public GameObject coinObj;

    //총알 방향 벡터
    public Vector3 bulletWay;
    public Vector3 prevBulletWay;
    public float speed;

    private void Start()
    {
        // Player bullets get z +0.1 and enemy bullets -0.1; zPos is read only by RotateToTarget.
        z = 0.1f;
        if (isEnemy)
        {
            z = -0.1f;
        }
        zPos = new Vector3(0, 0, z);
        prevBulletWay = Vector3.zero;

        Move();
        if (isChase) //isChase
        {
            StartCoroutine(StartChase());
        }
    }
    private IEnumerator StartChase()
    {
        Debug.Log("타겟 검색 시작");
        while (true)
        {
            Debug.Log("!!");
            yield return new WaitForSeconds(chaseUpdateTime);
            GameObject targetObject = TargetSearch(isEnemy);
            Debug.Log("@@");
            if (targetObject != null)
            {
                Debug.Log("타겟 찾음");
                prevBulletWay = bulletWay;
                // The previous heading is kept in prevBulletWay, and Move starts a fresh tween
                // toward the new one.
                bulletWay = targetObject.transform.position - transform.position;
                Move();
            }
        }
    }
    void Update()
    {
        if (Game_Manager.gameState == Game_Manager.State.End)
        {
            StopAllCoroutines();
        }
        // During power time, each enemy bullet goes through DestroyBullet every frame.
        if (StageUI_Manager.isPowerTime)
        {
            if(isEnemy == true)
            {
                DestroyBullet();
            }
        }
    }
    void MoveChase()
    {
        transform.rotation = Quaternion.Euler(0, 0, -Mathf.Atan2(bulletWay.x, bulletWay.y) * Mathf.Rad2Deg);
        t.ChangeEndValue(Vector3.Normalize(bulletWay) * 20, -1).SetRelative().SetEase(Ease.InSine);
    }
    void Move()
    {
        // Points the up axis along bulletWay: atan2(x, y) is the angle from +Y, negated because
        // positive z rotation turns counter-clockwise, so a heading of (1,0) gives -90 degrees.
        // The tween covers 20 units over 20/speed seconds, which makes speed units per second.
        transform.rotation = Quaternion.Euler(0, 0, -Mathf.Atan2(bulletWay.x, bulletWay.y) * Mathf.Rad2Deg);
        t = transform.DOMove(Vector3.Normalize(bulletWay) * 20, 20 / speed).SetRelative().SetEase(Ease.Linear);
    }
    /// <summary>
    /// For a player bullet, this returns the live enemy closest to this transform, or null when
    /// StageManager's list is empty; for an enemy bullet, it returns the player object.
    /// </summary>
    public GameObject TargetSearch(bool enemy)
    {
        GameObject targetObject = null;
        //TargetTag 내가 적이냐에 따라 
        if (enemy != true)
        {
            if (StageManager.instance.LiveEnemyList.Count > 0)
            {
                Debug.Log("적 검색 시작");
                targetObject = StageManager.instance.LiveEnemyList[0];
                StageManager.instance.LiveEnemyList.ForEach((obj) =>
                {
                    // prevDist is recomputed from the current best on every step, so each enemy is
                    // compared with the nearest found so far.
                    float prevDist = Vector3.Distance(targetObject.transform.position, transform.position);
                    float objDist = Vector3.Distance(obj.transform.position, transform.position);
                    if (prevDist > objDist)
                    {
                        targetObject = obj;
                    }
                });
            }
        }
        else
        {
            targetObject = Game_Manager.PlayerObject;
        }
        return targetObject;
    }
    public void RotateToTarget(GameObject target)
    {
        Vector3 axis = Vector3.Cross(transform.up + zPos, target.transform.position + zPos - transform.position); // 대상을 바라보기 위한 rotate axis 값
        // Turns about the cross-product axis at no more than chase_Rot_Max degrees per second,
        // since the angle is scaled by Time.deltaTime.
        float angle = Mathf.Min(chase_Rot_Max, Vector3.Angle(Vector3.up, target.transform.position + zPos - transform.position)); // 대상과 bullet.up 이 이루는 각도를 구하고, 설정값보다 작은 각도로 변경
        transform.Rotate(axis, angle * Time.deltaTime);
    }
    private void OnBecameInvisible()
    {
        isChase = false;
        Destroy(gameObject);
    }
    public void DestroyBullet()
    {
        // Penetrating bullets survive hits with no effect spawned.
        if (isPenetration != true)
        {
            Instantiate(fx_Destroy, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (isEnemy == true)
        {
            if (other.gameObject.GetComponent<Player>())
            {
                other.GetComponent<Player>().Hit();
                DestroyBullet();
            }
        }
        else
        {
            //적이 아닐경우 
            if (other.gameObject.GetComponent<Enemy>())
            {
                //적중 사운드 출력
                if (SFX_Hit != null)
                    SfxManager.instance.PlaySfx(SFX_Hit);

                if (isBomb)
                {
                    // A bomb deals a fixed 45 to a boss or sub enemy, overwriting Attack for any
                    // later hit too.
                    if (other.gameObject.GetComponent<Enemy>().isBoss || other.gameObject.GetComponent<Enemy>().isSub)
                        Attack = 45; //가중 데미지
                }
                other.gameObject.GetComponent<Enemy>().Damaged(Attack);
                DestroyBullet();
            }
        }

        // Border contact destroys even penetrating bullets, with no effect spawned.
        if (other.name =="Border")
        {
            Destroy(gameObject);
        }
    }
}
