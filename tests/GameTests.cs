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

public partial class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Game_Manager.gameState = Game_Manager.State.Ready;
        Game_Manager.isMagnet = false;
        Advertisement.Reset();
    }

    internal static void Boot()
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

    // both coins come to rest on screen out of the magnet's reach; one is drawn in, then the magnet ends; the other, then the player leaves
    [Fact]
    public void Coins_TheMagnetDrawsThemToThePlayer_WhenItEndsOrThePlayerLeavesTheyFallAgain()
    {
        Play("Normal");
        Game_Manager.instance.isTest = true;
        Game_Manager.isMagnet = true;
        Player.transform.position = new Vector3(0, -5.5f, 0);
        var first = Object.Instantiate(StageManager.instance.CoinSilver, new Vector3(3, 17, 0), Quaternion.identity);
        var second = Object.Instantiate(StageManager.instance.CoinSilver, new Vector3(-3, 17, 0), Quaternion.identity);
        Host.Wait(3.6f);
        Assert.Equal(new Vector3(3, -2, 0), first.transform.position);
        Player.transform.position = new Vector3(1.5f, -4, 0);
        Host.Wait(0.05f);
        Game_Manager.isMagnet = false;
        Host.Wait(1.5f);
        Assert.True(first == null);
        Game_Manager.isMagnet = true;
        Player.transform.position = new Vector3(-1.5f, -4, 0);
        Host.Wait(0.05f);
        Player.transform.position = new Vector3(0, 5.5f, 0);
        Host.Wait(1.5f);
        Assert.True(second == null);
    }

    [Fact]
    public void Bomb_FiresThePowerShot_ClearsAndHoldsEnemyFire_GoldCoins_CountDrops()
    {
        Play("Normal");
        Host.Wait(2);
        Assert.Contains(Live<Bullet>(), b => b.isEnemy);
        Host.Click("BombButton");
        Host.Wait(0.1f);
        Assert.True(StageUI_Manager.isPowerTime);
        Assert.Equal(1, Game_Manager.playerPowerShotCount);
        Assert.Equal("1", Named("BombCount_Txt").GetComponent<Text>().text);
        Assert.Equal("Shooter_Power(Clone)", Player.Shooter_Sub.name);
        Host.Wait(1.5f);
        Assert.DoesNotContain(Live<Bullet>(), b => b.isEnemy);
        Assert.Contains(Live<Coin>(), c => c.name == "CoinGold(Clone)");
        Host.Wait(2);
        Assert.False(StageUI_Manager.isPowerTime);
        Assert.Equal("Shooter_Main(Clone)", Player.Shooter_Main.name);
        Game_Manager.playerPowerShotCount = 0;
        Host.Click("BombButton");
        Assert.False(StageUI_Manager.isPowerTime);
    }

    static void EnemyBulletOnPlayer()
    {
        var bullet = (GameObject)Object.Instantiate(Resources.Load("Characters/Bullet/Bullet_Enemy"), Player.transform.position, Quaternion.identity);
        bullet.GetComponent<Bullet>().isEnemy = true;
        Engine.Frame();
    }

    [Fact]
    public void BeingHit_AShieldIsLostWithFlashShakeAndGodTime_WithoutOneThePlayerExplodesAndDropsItsItems()
    {
        Play("Normal");
        var player = Player;
        EnemyBulletOnPlayer();
        Assert.Equal(1, player.nowShieldCount);
        Assert.True(player.isGod);
        Assert.True(StageManager.instance.RedPlane.activeSelf);
        Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
        EnemyBulletOnPlayer();
        Assert.Equal(1, player.nowShieldCount);
        Host.Wait(3.3f);
        Assert.False(player.isGod);
        Assert.Equal(Vector3.zero, Camera.main.transform.position);
        EnemyBulletOnPlayer();
        Host.Wait(3.3f);
        int bombItems = Live<PowerUp>().Count(p => p.type == PowerUp.Type.PowerShot);
        EnemyBulletOnPlayer();
        Assert.True(player == null);
        Assert.Equal(Game_Manager.State.End, Game_Manager.gameState);
        Assert.Equal(bombItems + 2, Live<PowerUp>().Count(p => p.type == PowerUp.Type.PowerShot));
        Assert.Equal(0, Game_Manager.playerPowerShotCount);
    }

    // the player loses its shields and is hit once more; the game ends two seconds later
    static void Die()
    {
        while (Player.nowShieldCount > 0)
        {
            Player.isGod = false;
            Player.Hit();
        }
        Player.isGod = false;
        Player.Hit();
        Host.Wait(2.1f);
    }

    [Fact]
    public void Continue_YesPlaysTheRewardedAd_StartBringsThePlayerBack_NoGoesToGameOver()
    {
        Play("Normal");
        Die();
        Assert.Contains("Continue", Engine.LoadedScenes);
        Host.Click("YesButton");
        Assert.Equal(new[] { "continue" }, Advertisement.Shown);
        Assert.False(Host.Click("YesButton"));
        Host.Click("StartButton");
        Host.Wait(0.6f);
        Assert.DoesNotContain("Continue", Engine.LoadedScenes);
        Assert.Equal(1, Game_Manager.ContinueCount);
        Assert.Equal(Game_Manager.State.Running, Game_Manager.gameState);
        Assert.True(Player.isGod);
        Assert.Equal(2, Player.nowShieldCount);
        Host.Wait(3);
        Die();
        Host.Click("NoButton");
        Host.Wait(0.1f);
        Assert.Equal(new[] { "Boot", "GameOver" }, Engine.LoadedScenes);
    }

    [Fact]
    public void GameOver_ShowsTheScoreAndNewHighScore_ThankSavesAndSendsIt_BackToTheTitle()
    {
        Play("Hard");
        Game_Manager.ContinueCount = 0;
        Game_Manager.score = 1234;
        Die();
        Assert.Equal(new[] { "Boot", "GameOver" }, Engine.LoadedScenes);
        Host.Wait(2.6f);
        Assert.Equal("1234", Named("Score_Txt").GetComponent<Text>().text);
        Assert.True(Named("NewHighScore_Txt").activeSelf);
        Host.Click("GameOverButton");
        Assert.Empty(Advertisement.Shown);
        Host.Click("Thank");
        Host.Wait(0.1f);
        Assert.Equal(1234, PlayerPrefs.GetInt("Score_Hard"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastDifficult"));
        Assert.Equal(1234, Games.Scores["LEADERBOARD_ID_HARD"]);
        Assert.Contains("Title", Engine.LoadedScenes);
        Assert.Equal(1234, Game_Manager.HighScore[1]);
    }

    [Fact]
    public void GameOver_ABeatenScoreIsNotNewNorSaved_AnAdAfter180SecondsOfPlay()
    {
        PlayerPrefs.SetInt("Score_Normal", 5000);
        Play("Normal");
        Game_Manager.ContinueCount = 0;
        Game_Manager.score = 1234;
        Game_Manager.AdTime = 180;
        Die();
        Host.Wait(2.6f);
        Assert.False(Named("NewHighScore_Txt").activeSelf);
        Host.Click("GameOverButton");
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
        Host.Click("Thank");
        Assert.Equal(5000, PlayerPrefs.GetInt("Score_Normal"));
    }

    static Enemy Boss => Live<Enemy>().Single(e => e.isBoss);

    [Fact]
    public void Boss_WarningAndMusicFirst_EntersAndAttacksFromItsParts_PartsDownChangeThePhase_SecondFormFallsAndClears()
    {
        Play("Normal");
        Game_Manager.instance.isTest = true;
        Host.Drag(1000, 0);
        Host.Wait(8.1f);
        Assert.True(Named("Warning").activeSelf);
        Assert.Equal("BossBGM", StageManager.instance.GetComponent<AudioSource>().clip.name);
        Host.Wait(5);
        var boss = Boss.GetComponent<Boss>();
        Host.Wait(4);
        Assert.Equal(new Vector3(0, 3, 0), boss.transform.position);
        Assert.NotEqual(0, boss.PartList["Part_L"].GetComponent<Enemy>().ShooterCenter.transform.childCount + boss.PartList["Part_R"].GetComponent<Enemy>().ShooterCenter.transform.childCount);
        boss.PartList["Part_L"].GetComponent<Enemy>().Damaged(999);
        Assert.Equal(1, boss.PhaseIndex);
        Host.Wait(5.2f);
        Assert.NotEqual(new Vector3(0, 3, 0), boss.transform.position);
        var shooter = boss.PartList["Part_R"].GetComponent<Enemy>().ShooterCenter.transform.Find("Shooter 12");
        Assert.NotNull(shooter);
        Host.Wait(0.5f);
        Assert.True(shooter == null);
        boss.PartList["Part_R"].GetComponent<Enemy>().Damaged(999);
        Host.Wait(2.5f);
        var second = Live<Boss>().Single(b => b.name == "Boss_1_2(Clone)").GetComponent<Enemy>();
        Assert.Equal("Gun", SpawnManager.PatternList.Single().First().PartName);
        Host.Wait(2);
        Assert.True(boss == null);
        second.GetComponent<Boss>().PartList["Gun"].GetComponent<Enemy>().Damaged(99999);
        Assert.True(System.Threading.Tasks.Task.Run(() => Host.Wait(2)).Wait(10000));
        second.Damaged(999);
        Host.Wait(0.1f);
        Assert.Equal(Game_Manager.State.Clear, Game_Manager.gameState);
        Assert.True(Named("StageClear_Txt").activeSelf);
    }

    static void ClearStage()
    {
        Game_Manager.instance.isTest = true;
        Host.Wait(13);
        Boss.Damaged(999);
        Host.Wait(4.1f);
    }

    [Fact]
    public void StageClear_NextStageWithItsAchievement_AfterTheLastTheClearedDifficultyIsSavedAndTheEndingRuns()
    {
        PlayerPrefs.SetInt("Difficult", 0);
        Play("Hard");
        ClearStage();
        Assert.Equal(1.0, Games.Progress["ACHIEVEMENT_ID_STAGE_1"]);
        Assert.Equal(2, Game_Manager.stageIndex);
        Host.Wait(0.1f);
        Assert.Equal(new[] { "Boot", "Stage" }, Engine.LoadedScenes);
        Assert.Equal("Stage2", StageManager.instance.GetComponent<AudioSource>().clip.name);
        Assert.NotNull(Game_Manager.PlayerObject);
        ClearStage();
        Assert.False(Games.Progress.ContainsKey("ACHIEVEMENT_ID_STAGE_2"));
        Assert.Equal(1, PlayerPrefs.GetInt("Difficult"));
        Host.Wait(0.1f);
        Assert.Equal(new[] { "Boot", "Ending" }, Engine.LoadedScenes);
    }

    [Fact]
    public void StageClear_EnemyShootersHoldTheirFire()
    {
        Play("Normal");
        Game_Manager.instance.isTest = true;
        Host.Wait(2.7f);
        Game_Manager.gameState = Game_Manager.State.Clear;
        var fired = Live<Bullet>();
        Host.Wait(0.5f);
        Assert.DoesNotContain(Live<Bullet>(), b => b.isEnemy && !fired.Contains(b));
    }

    [Fact]
    public void Ending_TextsFadeIn_TouchGoesToGameOverAndOnToTheTitle()
    {
        Boot();
        AD.instance.SceneLoad("Ending", true);
        Host.Wait(0.1f);
        var fin = Named("Fin_txt").GetComponent<Text>();
        Assert.Equal(0, fin.color.a);
        Assert.False(Host.Click("TouchButton"));
        Host.Wait(5.5f);
        Assert.Equal(1, fin.color.a);
        Assert.Equal(1, Named("Thank_txt").GetComponent<Text>().color.a);
        Host.Click("TouchButton");
        Host.Wait(2.6f);
        Assert.Equal(new[] { "Boot", "Title", "GameOver" }, Engine.LoadedScenes);
        Host.Click("GameOverButton");
        Host.Click("Thank");
        Host.Wait(0.1f);
        Assert.DoesNotContain("GameOver", Engine.LoadedScenes);
    }

    [Fact]
    public void Sound_EffectsPlayThroughSfxManager_OneSourcePerClip()
    {
        Play("Normal");
        var sfx = SfxManager.instance;
        Assert.Contains("Start", sfx.SFX_Dic.Keys);
        Assert.Contains("Shot", sfx.SFX_Dic.Keys);
        Assert.Equal(sfx.SFX_Dic.Count, sfx.transform.childCount);
        var shot = sfx.transform.Find("Shot").GetComponent<AudioSource>();
        Assert.True(shot.isPlaying);
        Assert.Equal(0.4f, shot.volume);
    }

    [Fact]
    public void GooglePlayGamesAndAds_SignInAndOut_NameImage_Achievements_Leaderboards_RewardedAd()
    {
        Boot();
        var gps = GPS_Manager.instance;
        Assert.True(gps.bLogin);
        Assert.Equal("Player", gps.GetNameGPS());
        Assert.NotNull(gps.GetImageGPS());
        gps.SendStageClear(2);
        Assert.Equal(1.0, Games.Progress["ACHIEVEMENT_ID_STAGE_2"]);
        Assert.True(gps.ShowLeaderBoard());
        Assert.True(gps.SpecialShowLeaderBoard());
        gps.LogoutGPS();
        Assert.False(gps.bLogin);
        Assert.Null(gps.GetNameGPS());
        Assert.False(gps.ShowLeaderBoard());
        gps.Login();
        Assert.True(gps.bLogin);
        UnityAds.instance.ShowRewardedAd("continue");
        Assert.True(UnityAds.instance.isFinished);
        Assert.Equal(new[] { "continue" }, Advertisement.Shown);
    }
}
