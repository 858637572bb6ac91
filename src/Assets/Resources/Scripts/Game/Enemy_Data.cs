/// <summary>
/// Serializable data holder with no logic, only public fields that Unity can save with a containing
/// object, grouping one enemy's spawn timing, speeds, HP and score, three shooter slots, three
/// paths, prefab lookup, item flags and faces.
/// </summary>
[System.Serializable]
public class Enemy_Data
{
    public float spawnTime;
    public float spawnDelayTime;
    public float speed_Start;
    public float speed_Loop;
    public float speed_Exit;
    public int HP;
    public int score;
    public bool isBoss;
    public int shooterIndex1;
    public int shooterIndex2;
    public int shooterIndex3;
    public float Shooter1_Time;
    public float Shooter2_Time;
    public float Shooter3_Time;
    public int Path_Start;
    public int Path_Loop;
    public int Path_Exit;
    public float Path_Loop_Delay;
    public float Path_Exit_Delay;
    public string filePath;
    public string objectName;
    public int myIndex;
    public bool isPowerUp;
    public bool isShield;
    public bool isBomb;
    public bool isAcc;
    public string Face0;
    public string Face1;
    public string Face2;
}
