/// <summary>
/// Serializable record with public fields only and no behavior.
/// </summary>
[System.Serializable]
public class Boss_Pattern
{
    public int Difficult;
    public float DelayTime;
    public float PrevWaitRate;
    public int ShooterIndex;
    public string PartName;
    public string PrevAniName;
    public string ShootAniName;
}
