/*
 * Holds the shooter data StageManager loads from CSV, plus a map from shooter ID to its position
 * in ShooterList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shooter_Manager : MonoBehaviour {
    public static Shooter_Manager instance;
    public static List<Bullet_Shoot_Data> ShooterList = new List<Bullet_Shoot_Data>();
    public static Dictionary<int, int> DIC_ShooterIndex = new Dictionary<int, int>();
    
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
