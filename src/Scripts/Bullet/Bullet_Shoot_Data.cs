/*
 * Serializable record with no behavior whose fields share their names with the ones Host sets on
 * Bullet_Shoot components; UnityEngine is imported for the Vector3 field.
 */
using UnityEngine;

[System.Serializable]
public class Bullet_Shoot_Data
{
    public float 발사시간;
    public float 발사체속도;
    public bool isAim;
    public bool isCircleShoot;
    public bool isDoubleShoot;
    public string BulletName;
    public int BulletCount;
    public float fireDuration;
    public Vector3 centerWay;
    public int shootAngle;
    public int attack;
    public int OneShootBulletCount;
    public float bulletBetweenDistance;
    public int CircleShootWay;
    public int myIndex;
    public float CircleDuration;
    public float DoubleDuration;
    public string sfxName;
}
