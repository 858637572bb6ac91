// The rules the jobs rest on: the CSV loaders and the shot layouts of Bullet_Shoot.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class GameTests
{
    /// <summary>
    /// The expected values are the CSV hundredths scaled by 0.01f, so 150 is read as 1.5 and 400 as
    /// 4.
    /// </summary>
    [Fact]
    public void CsvLoaders_ScaleHundredths_TakeOnlyThisStagesBossPaths_FilterPatternsByDifficulty()
    {
        Play("Nightmare");
        // Shooter id 3 is looked up through DIC_ShooterIndex to its position in ShooterList, so
        // ids need not follow list order.
        var doubleShot = Shooter_Manager.ShooterList[Shooter_Manager.DIC_ShooterIndex[3]];
        Assert.Equal((150 * 0.01f, 400 * 0.01f, 30 * 0.01f, 10 * 0.01f, 2), (doubleShot.발사시간, doubleShot.발사체속도, doubleShot.bulletBetweenDistance, doubleShot.DoubleDuration, doubleShot.OneShootBulletCount));
        Assert.Equal("Characters/Bullet/Bullet_Enemy", doubleShot.BulletName);
        var first = SpawnManager.EnemyList[1];
        Assert.Equal((1f, 2f, 3f, 1f, 0.5f, "2"), (first.spawnDelayTime, first.speed_Start, first.speed_Loop, first.Path_Exit_Delay, first.Shooter1_Time, first.Face1));
        Assert.True(first.isPowerUp && !first.isBoss);
        // Only keys above 100 are checked, and exactly 101, 102 and 103 must be loaded.
        Assert.Equal(new[] { 101, 102, 103 }, Path_Manager.DIC_PathIndex.Keys.Where(k => k > 100));
        Assert.Equal(new[] { 4, 4 }, SpawnManager.PatternList.Select(p => p.Count));
        // Loading boss patterns replaces PatternList with one group, whose difficulties must be 0,
        // 1 and 2.
        StageManager.instance.LoadBossPatterns(2);
        Assert.Equal(new[] { 0, 1, 2 }, SpawnManager.PatternList.Single().Select(p => p.Difficult));
    }

    // a shooter of the data under a still enemy, as Enemy.InitShooter places it; the enemy bullets it fires
    static List<Bullet> Fire(int shooter, Vector3 at, float seconds)
    {
        var enemy = (GameObject)Object.Instantiate(Resources.Load("Characters/Object/Enemy_S"), at, Quaternion.identity);
        Engine.Frame();
        // Bullets alive before the shooter exists are excluded at the end, so only this shot's
        // enemy bullets are returned.
        var before = Live<Bullet>();
        var shot = Object.Instantiate(SpawnManager.Shooter, at, Quaternion.identity, enemy.GetComponent<Enemy>().ShooterCenter.transform);
        shot.GetComponent<Bullet_Shoot>().myIndex = shooter;
        Engine.Frame();
        Host.Wait(seconds);
        return Live<Bullet>().Except(before).Where(b => b.isEnemy).ToList();
    }

    /// <summary>
    /// Zero degrees is straight down, and a positive x gives a positive angle: (1, -1) gives 45.
    /// </summary>
    static float Angle(Bullet b) => Mathf.Atan2(b.bulletWay.x, -b.bulletWay.y) * Mathf.Rad2Deg;

    [Fact]
    public void ShotLayouts_AimedAtThePlayer_DoubleSideBySide_CircleFannedOverItsAngle()
    {
        Boot();
        Host.Click("StartButton");
        Host.Wait(0.3f);
        var aimed = Fire(2, new Vector3(2, 0, 0), 0).Single();
        // Fired from (2, 0), the expected way normalize(-2, -10) points at (0, -10).
        Assert.True(Vector3.Distance(Vector3.Normalize(new Vector3(-2, -10, 0)), aimed.bulletWay) < 1e-4f);
        var pair = Fire(3, new Vector3(-2, 0, 0), 0.1f);
        // The pair sits 0.15 each side of x = -2, half the 0.3 bulletBetweenDistance.
        Assert.Equal(new[] { -2.15f, -1.85f }, pair.Select(b => (float)System.Math.Round(b.transform.position.x, 2)).OrderBy(x => x));
        var fan = Fire(4, new Vector3(0, 2, 0), 0);
        Assert.Equal(new[] { -30f, 0f, 30f }, fan.Select(b => (float)System.Math.Round(Angle(b))).OrderBy(a => a));
    }
}
