// The jobs of shared/design.md, each driven through the game's own code as the example host joins it.
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Game_Manager.gameState = Game_Manager.State.Ready;
        Advertisement.Reset();
    }

    static void Boot()
    {
        Host.Boot();
        Host.Wait(0.5f);
    }

    // the title's buttons: difficulty, then start; the player has flown in after two seconds
    internal static void Play(string difficulty)
    {
        Boot();
        Host.Click(difficulty);
        Host.Click("StartButton");
        Host.Wait(2);
    }

    internal static Player Player => Game_Manager.PlayerObject.GetComponent<Player>();
    internal static List<T> Live<T>() where T : class => Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
    internal static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
    static PlayGamesPlatform Games => (PlayGamesPlatform)Social.Active;

    [Fact]
    public void Boot_LoadsTitle_SignsIn_ShowsBanner_RestoresScoresAndLastDifficulty()
    {
        PlayerPrefs.SetInt("Score_Hard", 700);
        PlayerPrefs.SetInt("LastDifficult", 2);
        Boot();
        Assert.Contains("Title", Engine.LoadedScenes);
        Assert.True(BannerView.Last.Shown);
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(new[] { 0, 700, 0 }, Game_Manager.HighScore);
        Assert.Equal(2, Game_Manager.difficult);
    }

    [Fact]
    public void Start_UnloadsTitle_LoadsStage1_PlayerEntersWithShieldsAndBombs()
    {
        Play("Hard");
        Assert.Equal(new[] { "Boot", "Stage" }, Engine.LoadedScenes);
        Assert.Equal(1, Game_Manager.difficult);
        Assert.Equal(Game_Manager.State.Running, Game_Manager.gameState);
        Assert.Equal(2, Player.nowShieldCount);
        Assert.Equal(2, Game_Manager.playerPowerShotCount);
        Assert.Equal("2", Named("BombCount_Txt").GetComponent<Text>().text);
        Assert.Equal(-4, Player.transform.position.y, 2);
    }

    [Fact]
    public void StageData_ShootersEnemiesPathsBossPatternsAndMusicComeFromTheCsvFiles()
    {
        Play("Normal");
        Assert.Equal(7, Shooter_Manager.ShooterList.Count);
        Assert.Equal(8, SpawnManager.EnemyList.Count);
        var boss = SpawnManager.EnemyList[7];
        Assert.True(boss.isBoss);
        Assert.Equal("Characters/Object/Boss/Boss_1", boss.filePath + boss.objectName);
        Assert.Equal(10.5f, StageUI_Manager.BossSpawnTime, 3);
        Assert.Equal(new Vector3(-2, 7, 0), Path_Manager.PathList[Path_Manager.DIC_PathIndex[1]][0]);
        Assert.True(Path_Manager.DIC_PathIndex.ContainsKey(103));
        Assert.Equal(new[] { 2, 2 }, SpawnManager.PatternList.Select(p => p.Count));
        var music = StageManager.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("Stage1", music.clip.name);
    }

    [Theory]
    [InlineData("Normal", 1)]
    [InlineData("Hard", 2)]
    [InlineData("Nightmare", 3)]
    public void EnemyWaves_SpawnAtPathStart_FireOneShooterPerDifficultyLevel_LeaveAndAreDestroyed(string difficulty, int shooters)
    {
        Boot();
        Host.Click(difficulty);
        Host.Click("StartButton");
        Host.Wait(1.05f);
        var first = Live<Enemy>().Single();
        Assert.True(Vector3.Distance(new Vector3(-2, 7, 0), first.transform.position) < 0.2f);
        Game_Manager.instance.isTest = true;
        Host.Wait(1);
        Host.Drag(1000, 0);
        Assert.Equal(shooters, first.ShooterCenter.transform.childCount);
        Assert.Contains(Live<Bullet>(), b => b.isEnemy);
        Host.Wait(3.5f);
        Assert.True(first == null);
        Assert.Equal(new Vector3(-5, 8, 0), first.transform.position);
    }

    [Fact]
    public void Drag_MovesThePlayerWithTheFinger_TiltsIt_KeepsItOnScreen()
    {
        Play("Normal");
        Engine.SetTouches(new Touch { phase = TouchPhase.Began });
        Engine.Frame();
        Engine.SetTouches(new Touch { position = new Vector2(-30, 0), deltaPosition = new Vector2(-30, 0), phase = TouchPhase.Moved });
        Engine.Frame();
        Engine.SetTouches(new Touch { position = new Vector2(-60, 0), deltaPosition = new Vector2(-30, 0), phase = TouchPhase.Moved });
        Engine.Frame();
        Assert.Equal(-0.3f, Player.transform.position.x, 3);
        Assert.Equal(45, Player.transform.rotation.eulerAngles.y, 1);
        Host.Drag(-1000, 3000);
        Assert.Equal(new Vector3(-3.3f, 5.5f, 0), Player.transform.position);
    }

    [Fact]
    public void ShootEnemies_BulletsShootThemDown_ScoreCoinAndItem_FaceFlashes()
    {
        Play("Normal");
        var first = Live<Enemy>().Single();
        Host.Wait(3);
        Assert.True(first == null);
        Assert.Equal(100, Game_Manager.score);
        Assert.Single(Live<Coin>());
        Assert.Equal(PowerUp.Type.PowerUp, Live<PowerUp>().Single().type);
        var next = Live<Enemy>().First();
        var face = next.transform.Find("Number(Clone)").GetComponent<TextMesh>();
        Assert.Equal("1", face.text);
        next.Damaged(1);
        Assert.Equal("2", face.text);
        Host.Wait(0.2f);
        Assert.Equal("1", face.text);
    }

    static void Pick(GameObject prefab) => Object.Instantiate(prefab, Player.transform.position, Quaternion.identity);

    [Fact]
    public void Items_PowerUpShieldAndBombArePickedUp()
    {
        Play("Normal");
        Pick(SpawnManager.PowerUp);
        Pick(SpawnManager.Shield);
        Pick(SpawnManager.Bomb);
        Host.Wait(0.1f);
        Assert.Equal(1, Game_Manager.playerPowerUpCount);
        Assert.Equal(2, Player.Shooter_Main.GetComponent<Bullet_Shoot>().OneShootBulletCount);
        Assert.Equal(3, Player.nowShieldCount);
        Assert.Equal(3, Game_Manager.playerPowerShotCount);
        Assert.Equal("3", Named("BombCount_Txt").GetComponent<Text>().text);
        Assert.Empty(Live<PowerUp>());
    }

    [Fact]
    public void Items_PastTheirMaximumPopAScoreInstead()
    {
        Play("Normal");
        Game_Manager.playerPowerUpCount = Player.maxPower;
        Game_Manager.playerPowerShotCount = Game_Manager.playerPowerShotMax;
        for (int i = 0; i < 3; i++) Player.AddShield(0);
        Pick(SpawnManager.PowerUp);
        Pick(SpawnManager.Shield);
        Pick(SpawnManager.Bomb);
        Host.Wait(0.1f);
        Assert.Equal(3, Game_Manager.playerPowerUpCount);
        Assert.Equal(5, Player.nowShieldCount);
        Assert.Equal(5, Game_Manager.playerPowerShotCount);
        Assert.Equal(3, Engine.Objects.Count(o => o.name == "ScoreText(Clone)" && o.GetComponent<TextMesh>().text == "500"));
    }

    [Fact]
    public void Coins_PickedUpAddTheirScore_FallenOffTheScreenGo()
    {
        Play("Normal");
        Pick(StageManager.instance.CoinSilver);
        var gold = Object.Instantiate(StageManager.instance.CoinGold, new Vector3(3, 0, 0), Quaternion.identity);
        Engine.Frame();
        Assert.Equal(100, Game_Manager.score);
        Assert.Single(Live<Coin>());
        Host.Wait(3.2f);
        Assert.True(gold == null);
        Assert.Equal(-7, gold.transform.position.y, 0);
    }
}
