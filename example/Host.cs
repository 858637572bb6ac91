// The host, not part of the game: it does Unity's part. It builds the boot scene, the scenes the scripts load
// and the prefabs they load by path, from plain GameObjects, the game's own components and the field values
// their scripts read (art is blank), and plays the game from commands: wait, click, drag, status, objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Built once by Prefabs and read by the builders that run after it: fx goes into every bullet,
    /// enemy and the player, number into every enemy, scoreText and the player into Game_Manager's
    /// wiring, and the two coins into StageManager, so Prefabs must run before any of those
    /// builders.
    /// </summary>
    static GameObject fx, number, scoreText, player, coinGold, coinSilver;

    // built inactive, so that its scripts awake with their fields set once it is activated or registered
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Only a root is deactivated; a child stays self-active and wakes along with its root, and
        // worldPositionStays false makes the localPosition set next relative to the parent.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new()
    {
        // The setter runs right after AddComponent while the root is still inactive, so the
        // script's Awake and Start later see the values already filled in.
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static GameObject Prefab(string path, GameObject go)
    {
        // The path is the key the game's path-based loads use, and returning the object lets a
        // call sit inside a field assignment, as the shield prefabs do.
        Engine.AddResource(path, go);
        return go;
    }

    static void Scene(string name, Action<GameObject> build)
    {
        // The root stays inactive while build adds components and children, and is activated only
        // at the end, so every script in the scene wakes with its fields set.
        var go = Make(name);
        build(go);
        go.SetActive(true);
    }

    /// <summary>
    /// A blank mono clip at 1000 samples a second, so its length in samples is seconds times 1000:
    /// the default 0.2 s gives 200 samples, and 1 s gives 1000.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.2f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Depth is fixed at 1 here; the stage borders add their own colliders with depth 10 instead.
    /// </summary>
    static void Box(GameObject go, float width, float height) => Add<Collider>(go, c => c.size = new Vector3(width, height, 1));

    static Text TextOn(string name, Transform parent, bool active = true)
    {
        var go = Make(name, parent);
        // Passing false keeps a text hidden until its script shows it, as with the stage-clear and
        // game-over texts.
        go.SetActive(active);
        return Add<Text>(go);
    }

    static Button ButtonOn(string name, Transform parent, Action onClick, bool active = true)
    {
        var go = Make(name, parent);
        go.SetActive(active);
        // The listener is bound at build time; Click later finds the button only by this object
        // name and only while it is active in the hierarchy.
        return Add<Button>(go, b => b.onClick.AddListener(onClick));
    }

    static GameObject Bullet(string name, bool power)
    {
        var go = Make(name);
        Add<Renderer>(go);
        Box(go, 0.2f, 0.4f);
        // Only Bullet_Enemy gets no hit sound, and power sets both isBomb and isPenetration, so
        // Bullet_Power has both set while the enemy and player bullets have neither.
        Add<Bullet>(go, b => { b.fx_Destroy = fx; b.SFX_Hit = name == "Bullet_Enemy" ? null : Clip("Hit"); b.isBomb = power; b.isPenetration = power; });
        return Prefab("Characters/Bullet/" + name, go);
    }

    static GameObject Shot(string name, GameObject bullet, int perShot, float speed)
    {
        var go = Make(name);
        // Both player shooters get identical settings apart from bullet, bullets per shot (1 or 5)
        // and speed (15 or 20).
        Add<Bullet_Shoot>(go, s =>
        {
            s.BulletObject = bullet; s.발사시간 = 0.1f; s.발사체속도 = speed; s.BulletCount = 1; s.fireDuration = 0.05f;
            s.isDoubleShoot = true; s.OneShootBulletCount = perShot; s.bulletBetweenDistance = 0.3f; s.attack = 1; s.sfxName = "Shot";
        });
        return Prefab("Prefabs/" + name, go);
    }

    static GameObject Item(string name, PowerUp.Type type)
    {
        var go = Make(name);
        Add<Renderer>(go);
        Box(go, 0.5f, 0.5f);
        // All three items share a duration of 2, so the type alone tells them apart; Item_Bomb
        // carries the PowerShot type.
        Add<PowerUp>(go, p => { p.duration = 2; p.type = type; p.clip = Clip("Item"); });
        return Prefab("Characters/Object/" + name, go);
    }

    static GameObject Coin(string name, int score)
    {
        var go = Make(name);
        Box(go, 0.4f, 0.4f);
        // The renderer sits on a Model child, and that child is what the coin script receives,
        // while the collider stays on the root; gold is worth 300 and silver 100.
        var model = Make("Model", go.transform);
        Add<Renderer>(model);
        Add<Coin>(go, c => { c.score = score; c.SFX_Coin = Clip("Coin"); c.coin = model; });
        return Prefab("Prefabs/" + name, go);
    }

    static Enemy EnemyOn(GameObject go, float size, Action<Enemy> set)
    {
        Add<Renderer>(go);
        // A size of 0 or less adds no collider, which the second form's Gun part relies on.
        if (size > 0) Box(go, size, size);
        // set runs last, so it can override the shared FX, number and sound fields.
        return Add<Enemy>(go, e => { e.FX_Destroy = fx; e.numObject = number; e.SFX_Destroy = Clip("Explosion"); set(e); });
    }

    static void Part(GameObject boss, string name, float x, float size, int hp) =>
        EnemyOn(Make(name, boss.transform, x, -0.4f), size, e => { e.isSub = true; e.HP = hp; e.score = 1000; e.Face0 = "0"; });

    // a boss with two parts: one down changes the phase, both down turn it into its second form
    static GameObject Boss(string name, int secondPattern, int[] phasePath)
    {
        // The second form is built first because the first form's Boss component must hold it as
        // SecondObject; it gets empty phase arrays, 150 HP and the given pattern, and is
        // registered under Prefabs/ with a _2 suffix.
        var second = Make(name + "_2");
        EnemyOn(second, 1.5f, e => { e.isBoss = true; e.HP = 150; e.score = 10000; e.shooterIndex1 = secondPattern; e.Shooter1_Time = 1; e.Face0 = "0"; });
        Add<Boss>(second, b => { b.PhaseList = new int[0]; b.PhasePath = new int[0]; b.PhaseAniTrriger = new string[0]; });
        Add<Animator>(second);
        // The Gun part has size 0, so no collider, and 9999 HP.
        Part(second, "Gun", 0, 0, 9999);
        Prefab("Prefabs/" + second.name, second);

        var boss = Make(name);
        var body = Make("Body", boss.transform);
        Add<Renderer>(body);
        Part(boss, "Part_L", -1.2f, 0.8f, 20);
        Part(boss, "Part_R", 1.2f, 0.8f, 20);
        // The empty setter leaves the first form's Enemy fields at their defaults.
        EnemyOn(boss, 1.5f, e => { });
        // The Body child, which holds the first form's renderer, is handed over as
        // SecondObjectDummy.
        Add<Boss>(boss, b => { b.PhaseList = new[] { 2, 1 }; b.PhasePath = phasePath; b.PhaseAniTrriger = new string[0]; b.SecondObject = second; b.SecondObjectDummy = body; });
        Add<Animator>(boss);
        return Prefab("Characters/Object/Boss/" + name, boss);
    }

    static void Prefabs()
    {
        // fx, number and scoreText are created first because Bullet, Coin, EnemyOn and the player
        // read those static fields when they run.
        fx = Prefab("Prefabs/FX", Make("FX"));
        Add<Fx_Destroy>(fx);
        number = Prefab("Prefabs/Number", Make("Number"));
        Add<TextMesh>(number);
        scoreText = Prefab("Prefabs/ScoreText", Make("ScoreText"));
        Add<TextMesh>(scoreText);
        Add<Renderer>(scoreText);
        coinGold = Coin("CoinGold", 300);
        coinSilver = Coin("CoinSilver", 100);
        Item("Item_PowerUp", PowerUp.Type.PowerUp);
        Item("Item_Shield", PowerUp.Type.Shield);
        Item("Item_Bomb", PowerUp.Type.PowerShot);
        Bullet("Bullet_Enemy", false);
        // The generic shooter prefab gets a Bullet_Shoot with no fields set.
        Prefab("Characters/Object/Shooter", Make("Shooter")).AddComponent<Bullet_Shoot>();
        // The three enemy sizes differ only in their collider's side length: 0.8, 1 and 1.4.
        foreach (var (name, size) in new[] { ("Enemy_S", 0.8f), ("Enemy_M", 1f), ("Enemy_L", 1.4f) })
        {
            var enemy = Make(name);
            EnemyOn(enemy, size, e => { });
            Prefab("Characters/Object/" + name, enemy);
        }
        Boss("Boss_1", 2, new[] { 102, 103 });
        Boss("Boss_2", 4, new[] { 202, 203 });

        // The shield is built before the player so the player can hold it; its normal and god
        // objects are empty prefabs with no components.
        var shield = Make("Shield");
        Add<Renderer>(shield);
        Add<Shield>(shield, s =>
        {
            s.rotTime_Normal = 2; s.rotTime_God = 0.5f;
            s.normalObject = Prefab("Prefabs/Shield_Normal", Make("Shield_Normal"));
            s.godObject = Prefab("Prefabs/Shield_God", Make("Shield_God"));
        });
        player = Make("Player");
        Box(player, 0.6f, 0.6f);
        Add<Renderer>(Make("Core", player.transform));
        Add<Player>(player, p =>
        {
            p.fx_Destroy = fx; p.fx_Hit = fx; p.scoreText = scoreText; p.itemScore = 500; p.moveSpeed = 0.01f;
            p.SFX_Start = Clip("Start", 1); p.SFX_Clear = Clip("Clear", 1); p.SFX_Hit = Clip("Hit"); p.SFX_Destroy = Clip("Destroy");
            p.ShieldObject = Prefab("Prefabs/Shield", shield);
            // Index 0 is the main shooter and index 1 the power shooter, and building them here
            // also registers both player bullets and both shooter prefabs.
            p.Shooters = new List<GameObject> { Shot("Shooter_Main", Bullet("Bullet_Player", false), 1, 15), Shot("Shooter_Power", Bullet("Bullet_Power", true), 5, 20) };
            p.Shooter_Shield = Prefab("Prefabs/Shooter_Shield", Make("Shooter_Shield"));
            p.maxShield = 5; p.maxPower = 3; p.powerShotTime = 3; p.attack = 10;
        });
        // The player is registered only after its script is filled; Game_Manager later receives
        // this same object through the player field.
        Prefab("Prefabs/Player", player);
    }

    static void Stage()
    {
        // RedPlane is a root that stays inactive and is registered as neither a scene nor a
        // prefab; StageManager alone holds it.
        var red = Make("RedPlane");
        Add<Renderer>(red);
        Scene("StageManager", go =>
        {
            Add<AudioSource>(go);
            Add<StageManager>(go, s => { s.CoinGold = coinGold; s.CoinSilver = coinSilver; s.RedPlane = red; s.LiveEnemyList = new List<GameObject>(); });
        });
        Scene("SpawnManager", go => Add<SpawnManager>(go));
        Scene("Path_Manager", go => Add<Path_Manager>(go));
        Scene("Shooter_Manager", go => Add<Shooter_Manager>(go));
        Scene("StageUI", go =>
        {
            var warning = Make("Warning", go.transform);
            // Warning is a child, so it is self-active by default and must be switched off here to
            // start hidden.
            warning.SetActive(false);
            Add<StageUI_Manager>(go, ui =>
            {
                ui.TouchBlock = Add<Image>(Make("TouchBlock", go.transform));
                ui.StageClear_Txt = TextOn("StageClear_Txt", go.transform, false);
                ui.BombCount_Txt = TextOn("BombCount_Txt", go.transform);
                ui.Warning = warning;
            });
            // The lambda reads StageUI_Manager.instance at click time rather than capturing the
            // manager, so it reaches whichever instance Awake stored last.
            ButtonOn("BombButton", go.transform, () => StageUI_Manager.instance.TouchBomb());
        });
        Scene("Score", go => { Add<Text>(go); Add<Score>(go); });
        // The tuples describe the four walls: top and bottom at y 8.5 and -7.5, each 12 wide, and
        // the sides at x -5 and 5, each 18 tall; their inner edges enclose x from -4.5 to 4.5 and
        // y from -7 to 8.
        foreach (var (x, y, width, height) in new[] { (0f, 8.5f, 12f, 1f), (0f, -7.5f, 12f, 1f), (-5f, 0f, 1f, 18f), (5f, 0f, 1f, 18f) })
        {
            // Each wall is its own root object named Border, with its position set on the root
            // before activation.
            Scene("Border", go => { go.transform.position = new Vector3(x, y, 0); Add<Collider>(go, c => c.size = new Vector3(width, height, 10)); });
        }
    }

    public static void Boot()
    {
        // The engine is reset first, then every prefab is built, so the registered builders and
        // Game_Manager can reference the player and the shared prefabs.
        Engine.Reset();
        Prefabs();
        Engine.RegisterScene("Title", () => Scene("Title_Manager", go =>
        {
            var t = Add<Title_Manager>(go);
            // The three difficulty buttons pass 0, 1 and 2.
            ButtonOn("Normal", go.transform, () => t.SelectDifficult(0));
            ButtonOn("Hard", go.transform, () => t.SelectDifficult(1));
            ButtonOn("Nightmare", go.transform, () => t.SelectDifficult(2));
            ButtonOn("StartButton", go.transform, t.TouchStart);
            ButtonOn("LeaderBoard", go.transform, t.TouchLeaderBoard);
        }));
        Engine.RegisterScene("Stage", Stage);
        Engine.RegisterScene("Continue", () => Scene("Continue", go =>
        {
            var c = Add<Continue>(go);
            c.YesButton = ButtonOn("YesButton", go.transform, c.Again_Yes);
            c.NoButton = ButtonOn("NoButton", go.transform, c.Again_No);
            // The Continue script keeps its three buttons, and StartButton starts hidden.
            c.StartButton = ButtonOn("StartButton", go.transform, c.Touch_Start, false);
        }));
        Engine.RegisterScene("GameOver", () => Scene("Game_Over", go =>
        {
            var g = Add<Game_Over>(go);
            g.GameOver = TextOn("GameOver", go.transform, false);
            g.Score = TextOn("Score", go.transform, false);
            g.Score_Txt = TextOn("Score_Txt", go.transform, false);
            g.NewHighScore_Txt = TextOn("NewHighScore_Txt", go.transform, false);
            g.GameOverButton = ButtonOn("GameOverButton", go.transform, g.TouchGameOver);
            g.Thank = ButtonOn("Thank", go.transform, g.TouchThank, false);
            g.SFX_newHighScore = Clip("NewHighScore", 1);
        }));
        Engine.RegisterScene("Ending", () => Scene("Ending_Manager", go =>
        {
            var e = Add<Ending_Manager>(go);
            e.Fin_txt = TextOn("Fin_txt", go.transform);
            e.Thank_txt = TextOn("Thank_txt", go.transform);
            var touch = ButtonOn("TouchButton", go.transform, e.GoToTitle);
            // Touch_txt lives on the button's own object, so hiding TouchButton also hides its
            // text.
            e.Touch_txt = Add<Text>(touch.gameObject);
            e.TouchButton = touch.gameObject;
            e.thankDelay = 2;
            e.touchDelay = 2;
        }));
        Scene("Main Camera", go => Add<Camera>(go));
        Scene("EventSystem", go => Add<EventSystem>(go));
        // Game_Manager receives the player prefab and a maxStage of 2.
        Scene("Game_Manager", go => Add<Game_Manager>(go, g => { g.Player = player; g.maxStage = 2; }));
        Scene("SfxManager", go => Add<SfxManager>(go, s => s.BossBGM = Clip("BossBGM", 1)));
        Scene("GPS_Manager", go => Add<GPS_Manager>(go));
        Scene("UnityAds", go => Add<UnityAds>(go));
        Scene("GoogleAdmob", go => Add<GoogleAdmob>(go, a => a.adUnitId_Android = "ADMOB_BANNER_ID"));
        Scene("AD", go => Add<AD>(go));
    }

    /// <summary>
    /// Seconds become frames at 60 a second, rounded to the nearest frame: 0.5 s runs 30 frames,
    /// 0.01 s rounds up to 1, and 0.005 s rounds down to 0.
    /// </summary>
    public static void Wait(float seconds) => Engine.Run((int)Math.Round(seconds * 60));

    public static bool Click(string name)
    {
        // Picks the first object with exactly this name that is active in the hierarchy and has a
        // Button; a same-named inactive copy is skipped, and the listeners are invoked directly
        // with no pointer event.
        var button = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) return false;
        button.onClick.Invoke();
        return true;
    }

    // a finger drags by dx, dy screen pixels over half a second
    public static void Drag(float dx, float dy)
    {
        // Every drag starts from the same point (540, 960), and the distance is split into 30
        // equal steps, so drag 300 0 moves 10 pixels per frame.
        var start = new Vector2(540, 960);
        var step = new Vector2(dx / 30, dy / 30);
        // The drag takes one Began frame, 30 Moved frames each carrying the step as deltaPosition,
        // and one Ended frame at the final point, 32 frames in all.
        Engine.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
        Engine.Frame();
        for (int i = 1; i <= 30; i++)
        {
            Engine.SetTouches(new Touch { position = start + step * i, deltaPosition = step, phase = TouchPhase.Moved });
            Engine.Frame();
        }
        Engine.SetTouches(new Touch { position = start + step * 30, phase = TouchPhase.Ended });
        Engine.Frame();
    }

    /// <summary>
    /// Counts objects that have at least one component of T, not the components themselves.
    /// </summary>
    static int Count<T>() where T : class => Engine.Objects.Count(o => o.GetComponent<T>() != null);

    public static string Status()
    {
        // This relies on Unity's object-to-bool check, so a destroyed player or stage manager
        // reads as absent.
        var p = Game_Manager.PlayerObject ? Game_Manager.PlayerObject.GetComponent<Player>() : null;
        var music = StageManager.instance ? StageManager.instance.GetComponent<AudioSource>() : null;
        // The saved values come from PlayerPrefs under each score key, and the music name shows
        // only while the stage manager's AudioSource is playing.
        return string.Join("\n",
            "scenes: " + string.Join(", ", Engine.LoadedScenes),
            $"state: {Game_Manager.gameState}, stage {Game_Manager.stageIndex}, difficulty {Game_Manager.difficult}, score {Game_Manager.score}, continues {Game_Manager.ContinueCount}",
            $"high scores: {string.Join("/", Game_Manager.HighScore)}, saved {string.Join("/", Game_Manager.ScoreKey.Select(k => PlayerPrefs.GetInt(k)))}, last difficulty {PlayerPrefs.GetInt(Game_Manager.lastDifficultKey)}",
            p ? $"player: at {p.transform.position}, shields {p.nowShieldCount}, power {Game_Manager.playerPowerUpCount}, bombs {Game_Manager.playerPowerShotCount}, god {p.isGod}" : "player: none",
            $"enemies {Count<Enemy>()}, bullets {Count<Bullet>()}, items {Count<PowerUp>()}, coins {Count<Coin>()}",
            "music: " + (music && music.isPlaying ? music.clip.name : "none"));
    }

    /// <summary>
    /// Only components whose type lives in Game_Manager's assembly are listed, one line per
    /// component, so an object with two game scripts appears twice.
    /// </summary>
    public static string Objects() => string.Join("\n",
        from o in Engine.Objects
        from m in o.GetComponents<MonoBehaviour>()
        where m.GetType().Assembly == typeof(Game_Manager).Assembly
        select $"{o.name}: {m.GetType().Name} at {o.transform.position}");

    public static string Command(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless; numbers parse with the
        // invariant culture, so 0.5 is accepted and 0,5 is not.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var number = NumberStyles.Float;
        var inv = CultureInfo.InvariantCulture;
        float a = 0, b = 0;
        switch (w.FirstOrDefault())
        {
            // A negative or unparsable wait, a wrong argument count, an empty line or an unknown
            // word all fall out of the switch and get the usage message.
            case "wait" when w.Length == 2 && float.TryParse(w[1], number, inv, out a) && a >= 0:
                Wait(a);
                return "waited " + a + " s";
            case "click" when w.Length == 2:
                return Click(w[1]) ? "clicked " + w[1] : "no active button " + w[1];
            case "drag" when w.Length == 3 && float.TryParse(w[1], number, inv, out a) && float.TryParse(w[2], number, inv, out b):
                Drag(a, b);
                return "dragged " + a + ", " + b;
            case "status":
                return Status();
            case "objects":
                return Objects();
        }
        return "unknown command: " + line + " (wait SECONDS | click NAME | drag DX DY | status | objects)";
    }
}
