/*
 * Loads one stage's data from CSV text assets into static lists shared with SpawnManager,
 * Shooter_Manager and Path_Manager, then starts the stage music. Awake clears those lists and
 * calls the loaders in a fixed order: LoadStage must run before LoadBossPathes and
 * LoadBossPatterns, because it sets bossName and bossPatternIndex, which they filter on. Every
 * loader reads the first line as a header, turns it into a column lookup with MakeDic, and parses
 * each later line by splitting on commas. Most numbers are stored as hundredths in the files and
 * scaled by 0.01.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

public class StageManager : MonoBehaviour
{
    public int stageIndex;
    public static StageManager instance;
    public GameObject CoinGold;
    public GameObject CoinSilver;
    public GameObject RedPlane;
    [HideInInspector]
    public static string bgmTitle;
    [HideInInspector]
    public static string artist;
    [HideInInspector]
    public int bossPatternIndex;
    public List<GameObject> LiveEnemyList;
    [HideInInspector]
    public string bossName;

    void Awake()
    {
        // The stage number comes from Game_Manager and picks the stage file, the path file and the
        // music row below.
        stageIndex = Game_Manager.stageIndex;
        instance = this;
        StageUI_Manager.bossSpawn = false;
        SpawnManager.EnemyList.Clear();
        SpawnManager.ShooterList.Clear();
        SpawnManager.PatternList.Clear();
        Path_Manager.PathList.Clear();
        Path_Manager.DIC_PathIndex.Clear();

        // LoadBossPathes adds its paths after the ones LoadPathes built, so swapping those two
        // calls would change every PathList slot.
        LoadShooter();
        LoadStage();
        LoadPathes();
        LoadBossPathes();
        LoadBossPatterns(bossPatternIndex);
        LoadBGM();
    }

    void Start()
    {
        StageInit();
    }

    void Update()
    {
        if(Game_Manager.gameState == Game_Manager.State.Running)
        {
            // AdTime only grows while the game is Running; Game_Over shows a rewarded ad once it
            // reaches 180 seconds and then resets it.
            Game_Manager.AdTime += Time.deltaTime;
        }
    }

    void StageInit()
    {
    }

    /// <summary>
    /// Loads a TextAsset from a Resources path and returns its whole text; a missing asset leaves
    /// csv null and reading its text throws.
    /// </summary>
    string LoadCSV(string fileName)
    {
        TextAsset csv = (TextAsset) Resources.Load(fileName, typeof(TextAsset));
        StringReader reader = new StringReader(csv.text);
        
        string output = reader.ReadToEnd();
        reader.Close();

        return output;
    }
    
    
    /// <summary>
    /// Maps each header name to its column position, e.g. "#ID,HP" gives #ID→0 and HP→1. A repeated
    /// name makes Dictionary.Add throw, and the last name keeps whatever trailing characters the
    /// line has, such as a carriage return.
    /// </summary>
    public Dictionary<string,int> MakeDic(string str)
    {
        var Dic = new Dictionary<string, int>();
        string[] header =  str.Split(',');
        
        for(int j = 0; j < header.Length; j++)
        {
            Dic.Add(header[j], j);
        }

        return Dic;
    }
    
    void LoadShooter()
    {
        string[] shooterList = LoadCSV("Datas/Shooter_CSV").Split('\n');
        int index = 0;
        var shooterDic = MakeDic(shooterList[0]);
        
        //Clear
        Shooter_Manager.ShooterList.Clear();
        Shooter_Manager.DIC_ShooterIndex.Clear();
        
        //Make
        for(int i=1; i<shooterList.Length-1; i++)
        {
            // Rows run from 1 to Length-2: row 0 is the header and the last piece after the final
            // newline is skipped, so the file must end with a newline or its last row is lost.
            string[] tmp = shooterList[i].Split(',');
            int ID = Convert.ToInt32(tmp[shooterDic["#ID"]]);
            // Times and speeds are hundredths: a 발사시간 of 150 becomes 1.5f. Convert.ToInt32 rejects
            // decimals, so these cells must be whole numbers.
            float fireTime = Convert.ToInt32(tmp[shooterDic["발사시간"]])*0.01f;
            bool isAim = Convert.ToBoolean(tmp[shooterDic["isAim"]]);
            float bulletSpeed = Convert.ToInt32(tmp[shooterDic["발사체속도"]])*0.01f;
            string bulletName = "Characters/Bullet/" + tmp[shooterDic["BulletName"]];
            int bulletCount = Convert.ToInt32(tmp[shooterDic["BulletCount"]]);
            float fireDuration = Convert.ToInt32(tmp[shooterDic["fireDuration"]])*0.01f;
            int shootAngle = Convert.ToInt32(tmp[shooterDic["shootAngle"]]);
            bool isDoubleShoot = Convert.ToBoolean(tmp[shooterDic["isDoubleShoot"]]);
            bool isCircleShoot = Convert.ToBoolean(tmp[shooterDic["isCircleShoot"]]);
            float bulletBetweenDistance = Convert.ToInt32(tmp[shooterDic["bulletBetweenDistance"]])*0.01f;
            int OneShootBulletCount = Convert.ToInt32(tmp[shooterDic["OneShootBulletCount"]]);
            int attack = Convert.ToInt32(tmp[shooterDic["attack"]]);
            int CircleShootWay = Convert.ToInt32(tmp[shooterDic["CircleShootWay"]]);
            float CircleDuration = Convert.ToInt32(tmp[shooterDic["CircleDuration"]])*0.01f;
            float DoubleDuration = Convert.ToInt32(tmp[shooterDic["DoubleDuration"]])*0.01f;
            string sfxName = tmp[shooterDic["sfxName"]];
            // centerWay uses the same hundredths scale on each axis, e.g. 0,50,0 becomes (0, 0.5,
            // 0).
            var centerWay = new Vector3(Convert.ToInt32(tmp[shooterDic["CenterWayX"]])*0.01f, Convert.ToInt32(tmp[shooterDic["CenterWayY"]])*0.01f, Convert.ToInt32(tmp[shooterDic["CenterWayZ"]])*0.01f);
            var temp = new Bullet_Shoot_Data()
            {
                발사시간 = fireTime,
                발사체속도 = bulletSpeed,
                isAim = isAim,
                isCircleShoot = isCircleShoot,
                isDoubleShoot =  isDoubleShoot,
                BulletName = bulletName,
                BulletCount = bulletCount,
                fireDuration = fireDuration,
                centerWay = centerWay,
                shootAngle = shootAngle,
                attack =  attack,
                OneShootBulletCount = OneShootBulletCount,
                bulletBetweenDistance = bulletBetweenDistance,
                CircleShootWay = CircleShootWay,
                myIndex = ID,
                CircleDuration = CircleDuration,
                DoubleDuration =  DoubleDuration,
                sfxName = sfxName
            };
            Shooter_Manager.ShooterList.Add(temp);
            // DIC_ShooterIndex maps a shooter ID to its position in ShooterList; a repeated ID
            // makes Add throw.
            Shooter_Manager.DIC_ShooterIndex.Add(ID, index);
            index++;
        }
    }

    void LoadStage()
    {
        // Builds names like Datas/stage_2_CSV from stageIndex.
        string stageCSV = "Datas/stage_" + stageIndex + "_CSV";
        string[] spawnList = LoadCSV(stageCSV).Split('\n');
        // index starts at 1 to match the placeholder added next, so each Enemy_Data's myIndex
        // equals its EnemyList position, which is the value SpawnManager later gives the spawned
        // enemy.
        int index = 1;
        var spawnDic = MakeDic(spawnList[0]);
        SpawnManager.EnemyList.Clear();
        SpawnManager.EnemyList.Add(new Enemy_Data());

        for(int i=1; i<spawnList.Length-1; i++)
        {
            string[] tmp = spawnList[i].Split(',');
            float spawnTime = Convert.ToInt32(tmp[spawnDic["SpawnTime"]])*0.01f;
            float delayTime = Convert.ToInt32(tmp[spawnDic["Delay"]])*0.01f;
            float speed_Start = Convert.ToInt32(tmp[spawnDic["Speed_Start"]])*0.01f;
            float speed_Loop = Convert.ToInt32(tmp[spawnDic["Speed_Loop"]])*0.01f;
            float speed_Exit = Convert.ToInt32(tmp[spawnDic["Speed_Exit"]])*0.01f;
            int HP = Convert.ToInt32(tmp[spawnDic["HP"]]);
            int score = Convert.ToInt32(tmp[spawnDic["score"]]);
            bool isPowerUp = Convert.ToBoolean(tmp[spawnDic["isPowerUp"]]);
            bool isShield = Convert.ToBoolean(tmp[spawnDic["isShield"]]);
            bool isBomb = Convert.ToBoolean(tmp[spawnDic["isBomb"]]);
            bool isAcc = Convert.ToBoolean(tmp[spawnDic["isAcc"]]);
            int shooter1 = Convert.ToInt32(tmp[spawnDic["Shooter1"]]);
            int shooter2 = Convert.ToInt32(tmp[spawnDic["Shooter2"]]); 
            int shooter3 = Convert.ToInt32(tmp[spawnDic["Shooter3"]]); 
            float shooter1Time = Convert.ToInt32(tmp[spawnDic["Shooter1_Time"]])*0.01f;
            float shooter2Time = Convert.ToInt32(tmp[spawnDic["Shooter2_Time"]])*0.01f;
            float shooter3Time = Convert.ToInt32(tmp[spawnDic["Shooter3_Time"]])*0.01f;
            int path_Start = Convert.ToInt32(tmp[spawnDic["Path_Start"]]);
            int path_Loop = Convert.ToInt32(tmp[spawnDic["Path_Loop"]]);
            int path_Exit = Convert.ToInt32(tmp[spawnDic["Path_Exit"]]);
            float path_Loop_Delay = Convert.ToInt32(tmp[spawnDic["Path_Loop_Delay"]])*0.01f;
            float path_Exit_Delay = Convert.ToInt32(tmp[spawnDic["Path_Exit_Delay"]])*0.01f;
            int myIndex = index;
            string filePath = "Characters/Object/";
            string objectName = tmp[spawnDic["Object"]];
            string face0 = tmp[spawnDic["Face0"]];
            string face1 = tmp[spawnDic["Face1"]];
            string face2 = tmp[spawnDic["Face2"]];
            bool isBoss = Convert.ToBoolean(tmp[spawnDic["Boss"]]);
            // For a boss row the prefab is looked up under Boss/, the boss UI time is set 3
            // seconds before spawnTime (a SpawnTime of 12000 gives 120 and then 117), and the
            // Shooter1 column is reused as the boss pattern index. If several rows are bosses, the
            // last one wins.
            if (isBoss)
            {
                filePath += "Boss/";
                StageUI_Manager.BossSpawnTime = spawnTime - 3f;
                bossPatternIndex = shooter1;
                bossName = objectName;
            }
            SpawnManager.EnemyList.Add(new Enemy_Data(){spawnTime = spawnTime, spawnDelayTime = delayTime, speed_Start = speed_Start, speed_Loop = speed_Loop, speed_Exit = speed_Exit, HP = HP,
            score = score, isBoss = isBoss, shooterIndex1 = shooter1, shooterIndex2 = shooter2, shooterIndex3 = shooter3, Shooter1_Time = shooter1Time, Shooter2_Time = shooter2Time,
            Shooter3_Time = shooter3Time, Path_Start = path_Start, Path_Loop = path_Loop, Path_Exit = path_Exit, filePath = filePath,                 objectName =  objectName, myIndex = myIndex, Path_Loop_Delay = path_Loop_Delay, Path_Exit_Delay = path_Exit_Delay,
            isPowerUp = isPowerUp, isBomb = isBomb, isAcc =  isAcc,isShield = isShield, Face0 = face0, Face1 = face1, Face2 = face2});
            index++;
        }
    }
    void LoadPathes()
    {
        string pathCSV = "Datas/path_" + stageIndex + "_CSV";
        string[] pathList = LoadCSV(pathCSV).Split('\n');
        // Slot 0 is a placeholder list; each new value in the Path column opens the next slot, and
        // DIC_PathIndex records path ID to slot.
        int index = 0;
            var pathDic = MakeDic(pathList[0]);
        Path_Manager.PathList.Clear();
        Path_Manager.DIC_PathIndex.Clear();;
        Path_Manager.PathList.Add(new List<Vector3>());
        int preIndex = 0;
        
        //Make
        for(int i=1; i<pathList.Length-1; i++)
        {
            string[] tmp = pathList[i].Split(',');
            int pathTemp = Convert.ToInt32(tmp[pathDic["Path"]]);
            // Rows of one path must be contiguous. Example: Path values 3,3,5 put two points in
            // PathList[1] and one in PathList[2], with DIC_PathIndex 3→1 and 5→2. A path ID that
            // shows up again later makes Add throw, and rows with Path 0 before any other ID land
            // in the placeholder without a dictionary entry.
            if(preIndex != pathTemp)
            {
                index++;
                Path_Manager.PathList.Add(new List<Vector3>());
                preIndex = pathTemp;
                Path_Manager.DIC_PathIndex.Add(pathTemp, index);
            }
            var temp = new Vector3(Convert.ToInt32(tmp[pathDic["x"]]), Convert.ToInt32(tmp[pathDic["y"]]) , Convert.ToInt32(tmp[pathDic["z"]]));
            // Coordinates are whole hundredths, so 250 becomes 2.5 units.
            Path_Manager.PathList[index].Add(temp*0.01f);
        }
    }
    void LoadBossPathes()
    {
        string pathCSV = "Datas/path_Boss_CSV";
        string[] pathList = LoadCSV(pathCSV).Split('\n');
        // Boss paths continue numbering after the stage paths: the list added next takes slot
        // Count, and each new boss path ID opens the slot after the current one.
        int index = Path_Manager.PathList.Count;
        var pathDic = MakeDic(pathList[0]);
        Path_Manager.PathList.Add(new List<Vector3>());
        int preIndex = 0;
        int beforeNewIndex = 0;
        
        //Make
        for(int i=1; i<pathList.Length-1; i++)
        {
            string[] tmp = pathList[i].Split(',');
            string objectName = tmp[pathDic["new"]];
            int oldIndex = Convert.ToInt32(tmp[pathDic["enemy"]]);
            // A row whose new column matches bossName sets preIndex to its enemy value, and from
            // then on only rows with that enemy value are kept; because preIndex starts at 0, rows
            // whose enemy is 0 are kept as well.
            if (objectName == bossName) 
                preIndex = oldIndex;
            if (preIndex == oldIndex)
            {
                int pathTemp = Convert.ToInt32(tmp[pathDic["Path"]]);
                if (beforeNewIndex != pathTemp)
                {
                    index++;
                    Path_Manager.PathList.Add(new List<Vector3>());
                    beforeNewIndex = pathTemp;
                    // Boss path IDs share DIC_PathIndex with the stage path IDs, so an ID already
                    // used by the stage makes Add throw.
                    Path_Manager.DIC_PathIndex.Add(pathTemp, index);
                }
                var temp = new Vector3(Convert.ToInt32(tmp[pathDic["x"]]), Convert.ToInt32(tmp[pathDic["y"]]) , Convert.ToInt32(tmp[pathDic["z"]]));
                Path_Manager.PathList[index].Add(temp*0.01f);
            }
        }
    }
    public void LoadBossPatterns(int bossPattern)
    {
        string[] patternList = LoadCSV("Datas/bossPattern_CSV").Split('\n');
        var patternDic = MakeDic(patternList[0]);
        // A fresh outer list replaces the one Awake cleared; slot 0 is a placeholder, and phases
        // start at slot 1.
        SpawnManager.PatternList =  new List<List<Boss_Pattern>>();
        int index = 0;
        SpawnManager.PatternList.Add(new List<Boss_Pattern>());
        int PhaseTemp = 0;

        //Make
        for(int i=1; i<patternList.Length-1; i++)
        {
            string[] tmp = patternList[i].Split(',');
            int myIndex = Convert.ToInt32(tmp[patternDic["Index"]]);
            int phase = Convert.ToInt32(tmp[patternDic["Phase"]]);
            int pattern = Convert.ToInt32(tmp[patternDic["Pattern"]]);
            int level = Convert.ToInt32(tmp[patternDic["Difficult"]]);
            float delayTime = Convert.ToInt32(tmp[patternDic["DelayTime"]])*0.01f;
            float prevWaitRate = Convert.ToInt32(tmp[patternDic["PrevWaitRate"]])*0.01f;
            int shooterIndex = Convert.ToInt32(tmp[patternDic["ShooterIndex"]]);
            string partName = tmp[patternDic["PartName"]];
            string prevAniName = tmp[patternDic["PrevAniName"]];
            string shootAniName = tmp[patternDic["ShootAniName"]];

            // Keeps only rows for this boss whose Difficult is at most Game_Manager.difficult, so
            // lower difficulty levels drop the harder patterns. Example: difficulty 1 keeps rows
            // with Difficult 0 and 1.
            if (myIndex == bossPattern && level <= Game_Manager.difficult)
            {
                // A change in Phase opens a new inner list, so kept rows with phases 1,1,2 give
                // PatternList[1] two patterns and PatternList[2] one; the rows of a phase must be
                // contiguous in the file.
                if (phase != PhaseTemp)
                {
                    SpawnManager.PatternList.Add(new List<Boss_Pattern>());
                    index++;
                    PhaseTemp = phase;
                }

                SpawnManager.PatternList[index].Add(new Boss_Pattern()
                {
                    Difficult = level, DelayTime =  delayTime, PrevWaitRate = prevWaitRate, ShooterIndex = shooterIndex,PartName =  partName, PrevAniName = prevAniName, ShootAniName = shootAniName
                });
            }
        }
    }
    public void LoadBGM()
    {
        var csvFile = "Datas/bgmList_CSV";
        string[] bgmList = LoadCSV(csvFile).Split('\n');
        var bgmDic = MakeDic(bgmList[0]);

        //Make
        for(int i=1; i<bgmList.Length-1; i++)
        {
            string[] tmp = bgmList[i].Split(',');
            int ID = Convert.ToInt32(tmp[bgmDic["#ID"]]);
            // Only rows whose #ID equals stageIndex are used, and their clip path is Sounds/BGM/
            // plus the BGM_File cell.
            if (ID == stageIndex)
            {
                string filename = tmp[bgmDic["BGM_File"]];
                string filePath = "Sounds/BGM/" + filename;
                gameObject.GetComponent<AudioSource>().clip = (AudioClip)Resources.Load(filePath);
                if (!gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    gameObject.GetComponent<AudioSource>().loop = true;
                    gameObject.GetComponent<AudioSource>().Play();
                }
            }
        }    
    }
}
