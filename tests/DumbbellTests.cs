/*
 * Exercises the dumbbell game, its prototype and a DragonBones UI display. Game builds three
 * hidden levels from Layout, plus the background, canvas, buttons and level and UI managers, all
 * wired by field name; Built runs it and returns the level that is active. Swing and Win turn taps
 * into half turns of the bar, and Time, Coins and Ads read the timer bar's size, the coin text and
 * the ad count for the assertions. The last two tests build only a display under a canvas and
 * count how often its renderer gets a mesh.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs 23 to 25: the dumbbell game, its prototype, the DragonBones UI display.
public class DumbbellTests : World
{
    /// <summary>
    /// Ten background sprites; the first test expects the background to be one of the first five
    /// and the icon to be the sprite five places later.
    /// </summary>
    static Sprite[] bgs = Enumerable.Range(0, 10).Select(_ => new Sprite()).ToArray();

    /// <summary>
    /// Places a tagged object at (x, y) under p and adds a collider of type T, with f as field name
    /// and value pairs.
    /// </summary>
    static GameObject Hit<T>(string name, Transform p, float x, float y, string tag, params object[] f) where T : Collider2D
    {
        var go = Obj(name, p, new Vector3(x, y, 0));
        go.tag = tag;
        Add<T>(go, f);
        return go;
    }

    // A bar (ends at x -1, 1), a target two half turns away, a coin and a clock on the way.
    static Component Layout(Transform p, Type bar, Type end, string right, Type target)
    {
        // The target is a trigger box at x -4, and its Left and Right markers sit at x -5 and -3.
        // One half turn about Left moves Right from x 1 to x -3, as the first test checks.
        var tg = Hit<BoxCollider2D>("target", p, -4, 0, "target", "isTrigger", true, "size", new Vector2(2.4f, .6f));
        var db = Hit<CircleCollider2D>("Dumbbell", p, 0, 0, "Untagged", "radius", 1f);
        db.AddComponent(bar);
        // Each end is a small trigger circle with a sprite. Right's tag varies: the game passes
        // "dumbbelr" and the prototype passes "dumbbell".
        foreach (var (n, x, tag) in new[] { ("Left", -1, "dumbbell"), ("Right", 1, right) })
        {
            Add<SpriteRenderer>(Hit<CircleCollider2D>(n, db.transform, x, 0, tag, "isTrigger", true, "radius", .2f), "sprite", new Sprite())
                .gameObject.AddComponent(end);
            Obj(n, tg.transform, new Vector3(x, 0, 0));
        }
        // The coin and the clock are tagged triggers by their own names, placed on the bar's path.
        foreach (var (n, x, y) in new[] { ("coin", -1, -1.6f), ("clock", -3, 1.6f) })
            Hit<CircleCollider2D>(n, p, x, y, n, "isTrigger", true, "radius", .3f);
        // Returns the target's new component so the caller can give it a level manager.
        return tg.AddComponent(target);
    }

    static Button Btn(string name, GameObject p) => Add<Button>(Obj(name, p.transform, default, typeof(Image)));

    // Three levels, a wall under the third's bar.
    static void Game()
    {
        // The camera's Animator is named Camera; the fail check expects that trigger.
        Add<Animator>(MainCamera().gameObject).name = "Camera";
        foreach (var n in new[] { "PlayerRespawn", "PlayerRespawn1" })
            Obj(n, null, default, typeof(ParticleSystem));
        Do_BG bg = Add<Do_BG>(Obj("BG", null, default, typeof(SpriteRenderer)), "do_bg", bgs);
        Obj("Icon", bg.transform, default, typeof(SpriteRenderer));
        GameObject canvas = Obj("Canvas"), again = Obj("AgainLevel", canvas.transform), win = Obj("Win", canvas.transform);
        Obj("Text", canvas.transform, default, typeof(Text));
        // The timer bar starts full at size 1.
        Add<Scrollbar>(Obj("Scrollbar", canvas.transform), "_size", 1f);
        again.SetActive(false);
        win.SetActive(false);
        var levels = new GameObject[3];
        // The manager gets the levels array before the loop below fills it with the three levels.
        var lm = Add<Do_LevelManager>(Obj("Level"), "Do_Level", levels, "nextLevelUI", new[] { win },
            "t", Add<Text>(Obj("LevelText", canvas.transform)), "bg", bg);
        for (int i = 0; i < 3; i++)
        {
            levels[i] = Obj("Level" + (i + 1), lm.transform);
            levels[i].SetActive(false);
            // Every level is hidden; the manager is expected to show the saved one.
            Host.Set(Layout(levels[i].transform, typeof(Do_Dumbbell), typeof(Do_dumbbell1), "dumbbelr", typeof(Do_Target)), "levelManager", lm);
        }
        // Only the third level has a wall under its bar; its first swing is expected to end in a
        // fail after 20 s.
        Hit<BoxCollider2D>("Wall", levels[2].transform, -1, -2.3f, "Wall", "size", new Vector2(4, 1));
        var ui = Add<Do_UIManager>(canvas, "speed", .05f, "nextLevelbtn", Btn("Next", win), "againLevelbtn", Btn("Again", again),
            "next", Btn(">", canvas), "last", Btn("<", canvas));
        // Back has no field of its own; its click is routed to the UI manager's Back.
        Btn("Back", canvas).onClick.AddListener(ui.Back);
    }

    static Transform Built()
    {
        Host.Build(Game);
        Host.Frame();
        // GameObject.Find returns active objects only, so this is the active level's Dumbbell and
        // its level.
        return GameObject.Find("Dumbbell").transform.parent;
    }

    static float Time() => GameObject.Find("Scrollbar").GetComponent<Scrollbar>().size;
    static string Coins() => GameObject.Find("Text").GetComponent<Text>().text;
    static int Ads() => Singleton<UI_ShowAd>.Instance.ShowCount;
    static bool On(Transform t, string name) => t.Find(name).gameObject.activeSelf;
    static void Click(string name) => Host.Click(GameObject.Find(name));
    static void Tap() => SceneKit.Tap(Vector2.zero);

    // A tap, then a half turn.
    static Transform Swing()
    {
        var bar = GameObject.Find("Dumbbell").transform;
        Tap();
        // A half turn is done once both ends are level within 0.05, within 2 s.
        Assert.True(PlayUntil(() => Math.Abs(bar.Find("Left").position.y - bar.Find("Right").position.y) < .05f, 2));
        return bar;
    }

    static void Win()
    {
        Swing();
        Swing();
        Tap();
    }

    [Fact]
    public void DumbbellGameWinsGoesNextFailsAndRetries()
    {
        // Saved level 1 opens the second level, displayed as 2.
        PlayerPrefs.SetInt("Do_coin", 5);
        PlayerPrefs.SetInt("Do_Level", 1);
        Transform lv = Built(), left = lv.Find("Dumbbell/Left");
        Assert.Equal("Level2", lv.name);
        Assert.Equal("2", GameObject.Find("LevelText").GetComponent<Text>().text);
        var icon = GameObject.Find("Icon").GetComponent<SpriteRenderer>();
        int k = Array.IndexOf(bgs, icon.transform.parent.GetComponent<SpriteRenderer>().sprite);
        Assert.True(k < 5 && icon.sprite == bgs[k + 5] && icon.color.a == .4f);
        Swing();
        // The first half turn pivots on Left, so Left stays at (-1, 0) and Right passes x -2.9.
        Assert.True(left.position == new Vector3(-1, 0, 0) && lv.Find("Dumbbell/Right").position.x < -2.9f);
        // The coin on the way is hidden, and the coin count goes from 5 to 6.
        Assert.True(!On(lv, "coin") && Coins() == "6");
        Swing();
        // The clock on the second turn refills the timer bar to above 0.95.
        Assert.True(!On(lv, "clock") && Time() > .95f);
        Assert.Equal(Color.green, left.GetComponent<SpriteRenderer>().color);
        Tap();
        Assert.False(On(lv, "target"));
        Assert.True(GameObject.Find("Win") && GameObject.Find("PlayerRespawn").GetComponent<ParticleSystem>().isPlaying);
        Click("Next");
        // Next saves both the coins and the level.
        Assert.True(PlayerPrefs.GetInt("Do_coin") == 6 && PlayerPrefs.GetInt("Do_Level") == 2);
        Assert.Equal("3", GameObject.Find("LevelText").GetComponent<Text>().text);
        // The level left behind is hidden with its coin and target shown again.
        Assert.True(!lv.gameObject.activeSelf && On(lv, "coin") && On(lv, "target"));
        Transform bar = GameObject.Find("Level3/Dumbbell").transform;
        Tap();
        // The third level's bar is expected to begin turning within a second of the tap.
        Assert.True(PlayUntil(() => (float)Host.Get(bar.GetComponent<Do_Dumbbell>(), "rotation") > 0, 1));
        Host.Play(20);
        Assert.True(GameObject.Find("AgainLevel"));
        Assert.Equal("Camera", GameObject.Find("Camera").GetComponent<Animator>().lastTrigger);
        Click("Again");
        // Again puts the bar back at the origin, unrotated, and refills the timer.
        Assert.True(!GameObject.Find("AgainLevel") && bar.position == Vector3.zero && bar.eulerAngles == Vector3.zero && Time() == 1);
        Click("Back");
        Host.Frame();
        Assert.Equal("游戏入口", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimerWaitsForATapFailAdComesOnceRetryRollsCoinsBack()
    {
        PlayerPrefs.SetInt("Do_coin", 5);
        Built();
        // With no tap yet, a second of play leaves the timer full.
        Host.Play(1);
        Assert.Equal(1f, Time());
        Swing();
        Assert.Equal("6", Coins());
        // 21 s after the last tap the level has failed and one ad has been shown.
        Host.Play(21);
        Assert.True(GameObject.Find("AgainLevel") && Ads() == 1);
        Click("Again");
        // Retry takes back the coin picked up in the failed try.
        Assert.Equal("5", Coins());
        Host.Play(1);
        Assert.Equal(1f, Time());
        Win();
        Click("Next");
        Assert.Equal(6, PlayerPrefs.GetInt("Do_coin"));
        Tap();
        Host.Play(21);
        // The second fail on the next level shows a second ad.
        Assert.Equal(2, Ads());
    }

    [Fact]
    public void NextOnlyUpToTheFurthestLevelLayoutsKept()
    {
        Transform lv = Built(), clock = lv.Find("clock");
        Win();
        Click("Next");
        // After one won level the saved level is 1; > cannot pass it.
        Click(">");
        Assert.Equal(1, PlayerPrefs.GetInt("Do_Level"));
        Click("<");
        Host.Frame();
        // Back on the first level, its coin is no longer found.
        Assert.Null(lv.Find("coin"));
        Click(">");
        Assert.Equal(1, PlayerPrefs.GetInt("Do_Level"));
        Click("<");
        // The clock is back at its layout position and shown.
        Assert.True(clock.position == new Vector3(-3, 1.6f, 0) && clock.gameObject.activeSelf);
    }

    [Fact]
    public void PrototypeSwingsPicksUpClearsAndRunsOutOfTime()
    {
        Host.Build(() =>
        {
            MainCamera();
            GameObject canvas = Obj("Canvas");
            Add<Scrollbar>(Obj("Scrollbar", canvas.transform), "_size", 1f);
            // The prototype's UI manager has a faster speed of 0.2, and the scene has no level
            // manager.
            Add<UIManager>(canvas, "speed", .2f);
            Layout(null, typeof(Dumbbell), typeof(dumbbell1), "dumbbell", typeof(Target));
        });
        Swing();
        Transform bar = Swing();
        Assert.True(GameObject.Find("coin") == null && GameObject.Find("clock") == null);
        Assert.Equal(Color.green, bar.Find("Left").GetComponent<SpriteRenderer>().color);
        float time = Time();
        Tap();
        // Reaching the target removes it and adds time to the bar.
        Assert.True(GameObject.Find("target") == null && Time() > time);
        Host.Play(5);
        // 5 s later the time-out message is logged.
        Assert.True(Logged("时间到了"));
    }

    static UnityUGUIDisplay d;

    static CanvasRenderer Display(Texture tex)
    {
        // The display has a shared mesh and a material carrying tex, and sits under a Canvas.
        Host.Build(() => d = Add<UnityUGUIDisplay>(Obj("Display", Obj("Canvas", null, default, typeof(Canvas)).transform),
            "sharedMesh", new Mesh(), "_material", new Material((Shader)null) { mainTexture = tex }));
        Host.Frame();
        return d.canvasRenderer;
    }

    [Fact]
    public void UguiDisplayPushesMeshAndTexture()
    {
        Texture tex = new Texture2D(), own = new Texture2D();
        var cr = Display(tex);
        // After one frame the renderer holds the shared mesh and the material's texture.
        Assert.True(cr.mesh == d.sharedMesh && cr.texture == tex);
        int n = cr.setMeshCount, dirty = d.materialDirtyCount;
        Host.Frames(3);
        // The mesh is set again each frame, three frames adding three.
        Assert.Equal(n + 3, cr.setMeshCount);
        d.texture = own;
        d.texture = own;
        // Setting the same texture twice marks the material dirty only once.
        Assert.Equal(dirty + 1, d.materialDirtyCount);
        Host.Frame();
        Assert.Same(own, cr.texture);
    }

    [Fact]
    public void CulledDisplaySkipsThePreRenderMesh()
    {
        var cr = Display(null);
        // Graphic.Rebuild returns at once on a culled renderer and leaves its dirty flags set, so
        // this texture change waits.
        cr.cull = true;
        d.texture = new Texture2D();
        int n = cr.setMeshCount;
        Host.Frame();
        // The culled frame still adds one mesh set.
        Assert.Equal(n + 1, cr.setMeshCount);
        cr.cull = false;
        Host.Frame();
        // The first frame after uncull adds two, one of them from the rebuild that waited, and the
        // new texture arrives.
        Assert.Equal(n + 3, cr.setMeshCount);
        Assert.Same(d.texture, cr.texture);
    }
}
