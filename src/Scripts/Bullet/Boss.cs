/*
 * Drives a multi-part boss. It collects itself and every descendant carrying an Enemy into named
 * parts, picks a phase from how many parts remain, and loops that phase's attack patterns. Each
 * pattern waits, plays optional animations, then spawns a Shooter prefab under a part's
 * ShooterCenter and destroys it after its computed firing time. When PhaseCheck sees a new phase,
 * it restarts everything: PhaseChange shakes and moves the boss, then either resumes attacking or,
 * on the last phase, spawns SecondObject, loads its patterns and destroys this boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Plugins;
public class Boss : MonoBehaviour
{
    /// <summary>
    /// Set from PartList.Count in Start and compared against the PhaseList thresholds by
    /// PhaseCheck.
    /// </summary>
    public int PartCount;
    public int PhaseIndex;
    public int PatternIndex;
    public bool isAttack;
    public bool isBossDown;
    public GameObject SecondObject;
    public GameObject SecondObjectDummy;
    public string startAni; //시작할 때 스폰매니저에서 지정해주므로 이름만 가져옴

    //각 패턴 그룹이 진입할 때의 에니메이션
    private Animator animator;

    //각 단계가 시작할 때 갯수
    public int[] PhaseList; // 최대 : 20
    // 단계마다 갯수가 어느 정도일 때 넘어갈 지
    public int[] PhasePath; //마지막은 무조건 0
    /// <summary>
    /// Indexed with PhaseIndex - 1 in MoveAni; an empty string skips the trigger for that phase,
    /// and an empty array skips all of them.
    /// </summary>
    public string[] PhaseAniTrriger;

    //각 부품
    public Dictionary<string, GameObject> PartList = new Dictionary<string, GameObject>();
    /// <summary>
    /// Maps insertion order to part name so DelShooter can walk PartList by number; index 0 is the
    /// boss itself.
    /// </summary>
    public Dictionary<int, string> PartIndex = new Dictionary<int, string>();
    //moveAni
    public Dictionary<string, int> Dic_Ani = new Dictionary<string, int>();
    /// <summary>
    /// Static, so every Boss shares one list; Start replaces it with SpawnManager's list, which is
    /// indexed by PhaseIndex.
    /// </summary>
    [HideInInspector]
    public static List<List<Boss_Pattern>> PatternList = new List<List<Boss_Pattern>>();

    private void Awake()
    {
        // Starting true keeps Update from calling AttacKRestart before an attack has been
        // scheduled.
        isAttack = true;
    }
    void Start()
    {
        PhaseIndex = 0;
        MakePartList();
        PartCount = PartList.Count;
        animator = GetComponent<Animator>();
        // Shares SpawnManager's list reference rather than building separate pattern lists.
        PatternList = SpawnManager.PatternList;
    }
    private void Update()
    {
        
        // On game end, Attack is stopped and isAttack is cleared. The next Running state then
        // restarts Attack from the stored PatternIndex.
        if (Game_Manager.gameState == Game_Manager.State.End)
        {
            isAttack = false;
            for(int i =0; i < PatternList.Count; i++)
            {
                StopCoroutine("Attack");
            }
        }
        if(Game_Manager.gameState == Game_Manager.State.Running)
        {
            if(isAttack == false)
            {
                isAttack = true;
                AttacKRestart();
            }
        }
    }
    //부품을 보유하는 리스트를 만들어 주고 
    //각 부품의 체력에 따라서 Phase 단계의 진행을 판단
    //각 단계의 발사 패턴을 부품
    public void PhaseCheck()
    {
        //단계 체크
        int prevPhaseIndex = PhaseIndex;
        // Every threshold the part count has fallen to sets the phase, so the last matching entry
        // wins. With PhaseList {10, 5} and PartCount 5, both entries match and PhaseIndex becomes
        // 2; with PartCount 12, neither matches and PhaseIndex keeps its old value.
        for (int i = 0; i < PhaseList.Length; i++)
        {
            if (PartCount <= PhaseList[i])
            {
                PhaseIndex = i+1;
            }
        }
        if (prevPhaseIndex != PhaseIndex) //위 단계를 체크해서 진행 단계가 바뀌면 코루틴 초기화 시작
        {
            // StopAllCoroutines also ends any running PhaseChange, MoveAni or AttackDelay, so a
            // phase change in the middle of a move starts over.
            StopAllCoroutines(); //모든 코루틴 초기화
            PatternIndex = 0; //각각의 패턴은 처음부터 시작!
            DelShooter(); //빔 정상 삭제 
            StartCoroutine(PhaseChange()); //코루틴 시작
        }
    }
    IEnumerator PhaseChange()
    {
        int pathIndex = 0;
        // PhaseIndex is at least 1 here. PhasePath is read at PhaseIndex - 1 and mapped through
        // DIC_PathIndex; without an entry for this phase, pathIndex stays 0 and no shake or path
        // move is queued.
        if (PhasePath.Length > PhaseIndex -1)
        {
            pathIndex = Path_Manager.DIC_PathIndex[PhasePath[PhaseIndex-1]];//pathname 을  주면 path 의 pathIndex 를 줌
            float shakeDuration = 1;
            // The shake and the path are appended to the Enemy's sequence, so they play after the
            // tweens it already holds; the wait below covers only the one-second shake.
            gameObject.GetComponent<Enemy>().sequence.Append(
                transform.DOShakePosition(shakeDuration, 2, 50, 90, true, true).SetEase(Ease.Linear).SetLoops(0));
                yield return new WaitForSeconds(shakeDuration);
        }
        float MoveDuration = 3;
        // A path index of 0 means no movement.
        if(pathIndex != 0)
        {
            gameObject.GetComponent<Enemy>().sequence.Append(
                transform.DOPath(Path_Manager.PathList[pathIndex].ToArray(), MoveDuration, PathType.CatmullRom, PathMode.Ignore, 10).SetOptions(false).SetAutoKill().SetEase(Ease.Linear).SetLoops(0));
        }
        
        StartCoroutine(MoveAni());
        // PhaseIndex equal to PhasePath.Length is the final phase. After the hard-coded animation
        // time, the dummy is hidden and the second form spawns at its position. Its shooterIndex1
        // picks the boss patterns to load, and this object is destroyed two seconds later.
        if(PhasePath.Length == PhaseIndex)
        {
            yield return new WaitForSeconds(1.4166666f); //못찾아서 그냥 애니메이션 시간 입력
            SecondObjectDummy.SetActive(false);
            GameObject Object = Instantiate(SecondObject, SecondObjectDummy.transform.position, Quaternion.identity);
            int bossPattern = Object.GetComponent<Enemy>().shooterIndex1;
            StageManager.instance.LoadBossPatterns(bossPattern);
            yield return new WaitForSeconds(MoveDuration - 1);//못찾아서 그냥 애니메이션 시간 입력
            Destroy(gameObject);
        }
        else
        {
            yield return new WaitForSeconds(MoveDuration);
            // Started by name so that StopCoroutine("Attack") in Update can stop it.
            StartCoroutine("Attack");
        }

    }
    private IEnumerator MoveAni()
    {
        if(PhaseAniTrriger.Length > 0)
        {
            if (PhaseAniTrriger[PhaseIndex - 1] != string.Empty)
            {
                animator.SetTrigger(PhaseAniTrriger[PhaseIndex - 1]);
                float aniLen = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
                yield return new WaitForSeconds(aniLen);
            }
        }
    }
    private void DelShooter()
    {
        // Walks the parts by insertion index and asks each part that still exists to remove its
        // shooter; a destroyed part compares equal to null and is skipped.
        for (int i = 0; i < PartList.Count; i++)
        {
            if (PartList[PartIndex[i]] != null)
            {
                GameObject target = PartList[PartIndex[i]];
                target.GetComponent<Enemy>().DelShooter();
            }
        }
    }
    //코루틴 시작을 알림 
    public void AttackStart(float time)
    {
        // Delays the start of Attack by time seconds.
        StartCoroutine(AttackDelay(time));
    }
    IEnumerator AttackDelay(float time)
    {
        yield return new WaitForSeconds(time);
        AttacKRestart();
    }
    public void AttacKRestart()
    {
        StartCoroutine("Attack");
    }
    IEnumerator Attack()
    {
        // Patterns of the current phase; PatternList needs an entry at every PhaseIndex reached,
        // including 0.
        List<Boss_Pattern> Patterns = PatternList[PhaseIndex];
        float time = 0;
        bool isPrevPartNull = false;
        float prevDelayTime = 0;
        while (true)
        {
            Boss_Pattern thisPattern = Patterns[PatternIndex];
            // The wait is DelayTime plus PrevWaitRate times the previous shooter's lifetime. For
            // example, DelayTime 0.5, PrevWaitRate 0.5 and a previous time of 2 give 1.5 seconds;
            // on the first pattern, time is 0.
            float delayTime = thisPattern.DelayTime + time * thisPattern.PrevWaitRate;
            string PartName = thisPattern.PartName;
            // A name that is not in PartList throws, while a destroyed part stays in the
            // dictionary and reads as null.
            GameObject Part = PartList[PartName];

            if (Part != null)
            {
                // After a skipped part, the skipped pattern's delay is used in place of this
                // one's.
                if (isPrevPartNull == true)
                {
                    delayTime = prevDelayTime;
                }
                if (delayTime > 0)
                {
                    yield return new WaitForSeconds(delayTime);
                }
                //공격 전 
                if (thisPattern.PrevAniName != "0")
                {
                    // A PrevAniName of "0" means no wind-up; otherwise the coroutine waits one
                    // clip length of layer 0.
                    animator.SetTrigger(thisPattern.PrevAniName);
                    float aniLen = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
                    yield return new WaitForSeconds(aniLen);
                }
            }

            if (Part != null)
            {
                int ShooterIndex = thisPattern.ShooterIndex;
                GameObject shooter = Resources.Load("Characters/Object/Shooter") as GameObject;
                // Parenting under ShooterCenter matters because Bullet_Shoot takes its
                // grandparent, here the ShooterCenter's parent, as ParentObject in Awake.
                shooter = Instantiate(shooter, Part.transform.position, Quaternion.identity, Part.GetComponent<Enemy>().ShooterCenter.transform);
                // Index 0 keeps the prefab's own settings; a non-zero index makes Bullet_Shoot
                // load its settings from Shooter_Manager in Start.
                if (ShooterIndex != 0)
                {
                    shooter.GetComponent<Bullet_Shoot>().myIndex = ShooterIndex;
                    shooter.name = "Shooter " + ShooterIndex;
                }
                shooter.GetComponent<Bullet_Shoot>().isEnemy = true;

                float aniTime = 0;

                if (animator != null)
                {
                    //공격 
                    if (thisPattern.ShootAniName != "0")
                    {
                        animator.SetTrigger(thisPattern.ShootAniName);
                    }
                    aniTime = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
                }

                // shootDelay is computed only in the shooter's Start, so it is read after this
                // wait rather than right after Instantiate.
                yield return new WaitForEndOfFrame();
                if (shooter != null)
                {
                    time = shooter.GetComponent<Bullet_Shoot>().shootDelay;
                    time -= shooter.GetComponent<Bullet_Shoot>().발사시간;
                }
                // The shooter lives for the longer of its firing time and the attack clip. For
                // example, shootDelay 3 minus 발사시간 1 gives 2, which beats a 1.2-second clip. This
                // value also feeds the next pattern's wait.
                time = Mathf.Max(time, aniTime);
                Destroy(shooter, time);
                isPrevPartNull = false;
            }
            else
            {
                // A missing part skips its pattern and yields one frame, so a list whose parts are
                // all gone still yields each pass.
                isPrevPartNull = true;
                yield return null;
            }
            prevDelayTime = delayTime;
            PatternIndex++;
            // Patterns loop endlessly. PatternIndex lives in a field, so a restarted Attack
            // resumes where it stopped.
            if (PatternIndex >= Patterns.Count)
            {
                PatternIndex = 0;
            }
        }
    }
    public void BossDown()
    {
    }
    /// <summary>
    /// The boss itself becomes part 0 under its own name, and descendants are added depth-first.
    /// Dictionary.Add throws on a repeated name, so part names must differ.
    /// </summary>
    private void MakePartList()
    {
        var Name = gameObject.name;
        PartList.Add(Name, gameObject);
        PartIndex.Add(PartList.Count - 1, Name);
        MakeSubPartList(gameObject);
    }
    private void MakeSubPartList(GameObject Object)
    {
        string Name;
        for (int i = 0; i < Object.transform.childCount; i++)
        {
            GameObject child = Object.transform.GetChild(i).gameObject;
            Name = child.name;
            // Only children with an Enemy become parts, but the search still descends into every
            // child.
            if (child.GetComponent<Enemy>())
            {
                PartList.Add(Name, child);
                PartIndex.Add(PartList.Count - 1, Name);
            }
            if (child.transform.childCount > 0)
            {
                MakeSubPartList(child);
            }
        }
    }
}
