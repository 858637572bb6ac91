/*
 * Spawns the stage's enemies one by one from the static EnemyList, which StageManager fills from
 * the stage CSV, and loads the item and shooter prefabs into static fields for other scripts.
 * Spawn walks the list from index 1, waits each entry's delay, creates its prefab at the first
 * point of its start path and tags it with its list index. Update stops every coroutine when the
 * game state is End and restarts Spawn when the state is Running again. Because spawnEnemyIndex is
 * kept, spawning resumes at the next unspawned entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour {
    public string powerUp_Path;
    public static GameObject PowerUp;
    public static GameObject Shield;
    public static GameObject Bomb;
    public static GameObject Shooter;

    public static SpawnManager instance;
    public static List<Enemy_Data> EnemyList = new List<Enemy_Data>();
    [HideInInspector]
    public static List<List<Boss_Pattern>> PatternList = new List<List<Boss_Pattern>>(); 
    public static List<Bullet_Shoot_Data> ShooterList = new List<Bullet_Shoot_Data>();
    public bool isWorking;
    bool isSpawnEnd;
    public int spawnEnemyIndex;

    void Awake () {
        if(instance == null)
        {
            instance = this;
        }
        PowerUp = (GameObject)Resources.Load("Characters/Object/Item_PowerUp");
        Shield = (GameObject)Resources.Load("Characters/Object/Item_Shield");
        Bomb = (GameObject)Resources.Load("Characters/Object/Item_Bomb");
        Shooter = (GameObject)Resources.Load("Characters/Object/Shooter");       
    }

    void Start()
    {
        // Entry 0 of EnemyList is an empty placeholder, so the first real enemy is at 1.
        spawnEnemyIndex = 1;
        isWorking = true;
        isSpawnEnd = false;
        StartCoroutine(Spawn());
        StartCoroutine(MemClear());
    }

    void Update()
    {
        if(Game_Manager.gameState == Game_Manager.State.End)
        {
            isWorking = false;
            StopAllCoroutines();
        }

        if(Game_Manager.gameState == Game_Manager.State.Running && !isWorking)
        {
            isWorking = true;
            StartCoroutine(Spawn());
        }
    }

    IEnumerator MemClear()
    {
        while(true)
        {
            yield return new WaitForSeconds(5f);
            System.GC.Collect();
        }
    }    

    IEnumerator Spawn()
    {
        while(!isSpawnEnd)
        {
            var enemy = EnemyList[spawnEnemyIndex];
            
            if(enemy.spawnDelayTime != 0)
            {
                yield return new WaitForSeconds(enemy.spawnDelayTime);
            }

            // Path_Start is a path ID from the CSV; DIC_PathIndex turns it into a PathList slot,
            // and the enemy appears at that path's first point.
            var position = Path_Manager.PathList[Path_Manager.DIC_PathIndex[enemy.Path_Start]][0];
            var filePath = enemy.filePath + enemy.objectName;
            var obj = Instantiate((GameObject)Resources.Load(filePath), position, Quaternion.identity);
            obj.GetComponent<Enemy>().myIndex = spawnEnemyIndex;
            spawnEnemyIndex++;

            if(spawnEnemyIndex >= EnemyList.Count)
            {
                isSpawnEnd = true;
            }
        }
    }

}
