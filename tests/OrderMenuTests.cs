/*
 * Builds the order scene by hand and drives it through Host to check the order flow: the named
 * child walking in, the order button opening the menu, tab switching, picking a dish, and the
 * steps overlay that loads that dish's first scene. Build lays out the objects and hands them to
 * RestaurantMgr, MenuMgr, Menu and ProgressCanvasMgr. Enter sets GameData's player name before
 * building, and OpenMenu adds the order click and one frame on top. The overlay can also be driven
 * directly with SHOW_PROGRESS messages, which Show sends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs 3 and 4: the order scene (关卡选择), its menu and the recipe-steps overlay.
public class OrderMenuTests : World
{
    /// <summary>
    /// Index i of Dishes matches tab i, panel i and the Dish value cast from i in the dish test.
    /// Each name in Kids becomes a role prefab whose scene copy is found as the name plus (Clone).
    /// </summary>
    static readonly string[] Kids = { "小狗", "小鹿", "兔子", "猴子", "浣熊" }, Dishes = { "三明治", "油条", "马卡龙", "华夫饼", "蛋挞" };

    static T UI<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent, default, typeof(RectTransform), typeof(Image), typeof(T)).GetComponent<T>();
    }

    static Transform[] Images(GameObject parent)
    {
        // Makes ten children, N0 to N4 and then S0 to S4: the character picks the letter and i % 5
        // the digit, so index 5 gives S0. Callers split the array with [..5] for the numbers and
        // [5..] for the steps.
        return "NNNNNSSSSS".Select((c, i) => (Transform)UI<RectTransform>(c + "" + i % 5, parent.transform)).ToArray();
    }

    static void Build()
    {
        MainCamera();
        // Order, Menu and All are turned off below before RestaurantMgr gets them, so each one
        // appears only when the game shows it.
        GameObject order = Obj("Order"), menu = Obj("Menu"), tabs = Obj("Tabs", menu.transform), gp = Obj("GameProgress"), all = Obj("All", gp.transform), ge = Obj("GameEffect");
        UI<Button>("BtnOrder", order.transform);
        Button[] options = new Button[5], dishes = new Button[5];
        GameObject[] panels = new GameObject[5], items = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            options[i] = UI<Button>("" + i, tabs.transform);
            panels[i] = Obj("" + i, menu.transform);
            dishes[i] = UI<Button>(Dishes[i], panels[i].transform);
            // Each dish gets its own Steps panel under All, with five numbers and five steps, and
            // it stays inactive until the overlay shows that dish.
            Transform[] t = Images(items[i] = Obj("Steps" + i, all.transform));
            Add<Progress>(items[i], "_nums", t[..5], "_steps", t[5..]).gameObject.SetActive(false);
        }
        // The menu's own ten images; the dish test keeps a reference to S0 and reads it after the
        // menu is gone.
        Transform[] m = Images(menu);
        Add<MenuMgr>(menu, "_btnOptions", options, "_goDishes", panels, "_btnDishes", dishes);
        Add<Menu>(menu, "_nums", m[..5], "_steps", m[5..]);
        Add<ProgressCanvasMgr>(gp, "_goAll", all, "_btnSkip", UI<Button>("Skip", all.transform), "_items", items);
        gp.tag = "GameProgress";
        ge.tag = "GameEffect";
        order.SetActive(false);
        menu.SetActive(false);
        all.SetActive(false);
        // Each child prefab starts at y -9 with Walk1 and Idle on its armature and MoveY -3; the
        // walk-in test expects it to end at local y -3 in Idle.
        Add<RestaurantMgr>(Obj("RestaurantMgr"), "_orderCanvas", order, "_menu", menu, "_preGameProgress", Host.Prefab(gp), "_preGameEffect", Host.Prefab(ge),
            "_preRoles", Kids.Select(k => Host.Prefab(Add<RestaurantRoleCtrl>(Bone(Obj(k, null, new Vector3(0, -9, 0)), "Walk1", 1f, 0, "Idle", 1f, 1).gameObject, "MoveY", -3f).gameObject)).ToArray());
    }

    // The scene for that child, played until the order canvas is up (true when it came).
    static bool Enter(string child = "小狗")
    {
        // The name is set before the build; a name not in Kids gives no role and no order canvas.
        SingletonNormal<GameData>.Instance.PlayerName = child;
        Host.Build(Build);
        // GameObject.Find only sees active objects, so this waits up to 4 seconds for the order
        // canvas to be shown.
        return PlayUntil(() => Find("Order"), 4);
    }

    // Into the scene and through the order button: the menu's Start has run.
    static void OpenMenu()
    {
        Enter();
        Host.Click(Find("BtnOrder"));
        Host.Frame();
    }

    static GameObject Find(string path) => GameObject.Find(path);
    /// <summary>
    /// Sends SHOW_PROGRESS with a key and its values; the tests pass a scene name or an empty key,
    /// with a 0f delay.
    /// </summary>
    static void Show(string key, params object[] value) => MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity(key, value));

    [Fact]
    public void TheNamedChildWalksInThenTheOrderButtonOpensTheMenu()
    {
        foreach (string kid in Kids)
        {
            Fresh();
            Assert.True(Enter(kid));
            // The walk-in takes more than three seconds of game time before the order canvas
            // appears.
            Assert.True(Time.time > 3);
            GameObject role = Find(kid + "(Clone)");
            Assert.Equal(-3f, role.transform.localPosition.y);
            Assert.Equal("Idle", role.GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationState.name);
            // Only one progress overlay and one effect object exist, whichever child is used.
            Assert.Single(GameObject.FindGameObjectsWithTag("GameProgress"));
            Assert.Single(GameObject.FindGameObjectsWithTag("GameEffect"));
            Host.Click(Find("BtnOrder"));
            Assert.Null(Find("Order"));
            Assert.NotNull(Find("Menu"));
        }
    }

    [Theory]
    [InlineData(0, "煎东西")]
    [InlineData(1, "油条过滤鸡蛋")]
    [InlineData(2, "抖面粉")]
    [InlineData(3, "华夫饼过滤鸡蛋")]
    [InlineData(4, "蛋挞过滤鸡蛋")]
    public void PickingADishClosesTheMenuShowsItsStepsAndLoadsItsFirstScene(int dish, string scene)
    {
        OpenMenu();
        // Half a second lets the menu settle before the tab tap, since taps made while a tab
        // slides are ignored.
        Host.Play(0.5f);
        Host.Click(Find("Tabs/" + dish));
        Host.Frame();
        Transform menuStep = Find("Menu/S0").transform;
        // Clicked twice, yet the checks below expect one dish and a single scene-load log, so the
        // second click must not start a second pick.
        Host.Click(Find(Dishes[dish]));
        Host.Click(Find(Dishes[dish]));
        Host.Play(1.1f);
        Assert.Equal((Dish)dish, SingletonNormal<GameData>.Instance.CurDish);
        Assert.Null(Find("Menu"));
        // The reference to Menu/S0 stays usable after Menu is hidden, which Find could no longer
        // reach.
        Assert.True(menuStep.localPosition == new Vector3(-357, 20, 0));
        Transform step = Find("All/Steps" + dish + "/N0").transform;
        Host.Play(3);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // The dish's first scene is loaded after the overlay's time and logged exactly once.
        Assert.Single(Debug.Logs, l => l == "sceneName====" + scene);
        Assert.Null(Find("All"));
        Assert.True(step.localPosition == new Vector3(75, 220, 0));
        GameObject gp = GameObject.FindGameObjectWithTag("GameProgress");
        Host.Build(Build); // 关卡选择 again: a fresh overlay in place of the kept one
        Host.Frames(2);
        // Unity's == reports a destroyed object as null, so within two frames the overlay kept
        // from the first build is gone and only the new one remains.
        Assert.True(gp == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("GameProgress"));
    }

    [Fact]
    public void ANameWithNoChildMakesNoneAndOpensNoOrder()
    {
        // 小猫 is not in Kids, so Enter gives up after 4 seconds and no RestaurantRoleCtrl is made.
        Assert.False(Enter("小猫"));
        Assert.Null(Object.FindObjectOfType<RestaurantRoleCtrl>());
    }

    [Fact]
    public void TheFirstRunOpensTabFiveWithAHintAndLaterRunsTabOne()
    {
        OpenMenu();
        // In a fresh world the menu opens on panel 4, the fifth tab, with a Finger hint, and
        // FirstTimeRun is stored as 1; the hint is gone within five seconds.
        Assert.NotNull(Find("Menu/4"));
        Assert.NotNull(Find("Finger"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeRun"));
        Host.Play(5);
        Assert.Null(Find("Finger"));

        Fresh();
        PlayerPrefs.SetInt("FirstTimeRun", 1);
        OpenMenu();
        Assert.NotNull(Find("Menu/0"));
        Assert.Null(Find("Menu/4"));
        Assert.Null(Find("Finger"));
    }

    [Fact]
    public void TabTapsWhileATabSlidesAreIgnored()
    {
        OpenMenu();
        Host.Click(Find("Tabs/1"));
        // The first tap starts a slide and panel 1 is not shown yet; 0.35 s later it is.
        Assert.Null(Find("Menu/1/油条"));
        Host.Play(0.35f);
        // The tab is still sliding at this point, so both taps are dropped: panel 4 has closed and
        // panel 2 stays closed.
        Host.Click(Find("Tabs/1"));
        Host.Click(Find("Tabs/2"));
        Assert.NotNull(Find("Menu/1/油条"));
        Assert.Null(Find("Menu/4/蛋挞"));
        Assert.Null(Find("Menu/2/马卡龙"));
        Host.Play(0.35f);
        RectTransform tab = (RectTransform)Find("Tabs/1").transform;
        // After 0.7 s in all, the chosen tab has settled at x -730 and scale 1.2, and tab 4, the
        // one open before, is at x -684.
        Assert.Equal(-730f, tab.anchoredPosition.x);
        Assert.True(tab.localScale == Vector3.one * 1.2f);
        Assert.Equal(-684f, ((RectTransform)Find("Tabs/4").transform).anchoredPosition.x);
        Host.Click(Find("Tabs/2"));
        Assert.NotNull(Find("Menu/2/马卡龙"));
    }

    [Fact]
    public void StepsWaitTheMessagesDelayAndWithoutAKeyLoadNothing()
    {
        // An empty name gives no child, so only the overlay is exercised here, driven by messages
        // alone.
        Enter("");
        // With no key or values the overlay still appears after its 3 s delay: absent at 2.9 s and
        // showing Steps0 at 3.1 s. It closes 3 s later and, with no key, the active scene name
        // stays empty.
        MessageCenter.DispatchMessage("SHOW_PROGRESS");
        Host.Play(2.9f);
        Assert.Null(Find("All"));
        Host.Play(0.2f);
        Assert.NotNull(Find("All/Steps0"));
        Host.Play(3);
        Assert.Null(Find("All"));
        Assert.Equal("", SceneManager.GetActiveScene().name);
        // A zero delay shows the overlay within two frames.
        Show("", 0f);
        Host.Frames(2);
        Assert.NotNull(Find("All"));
    }

    [Fact]
    public void SkipLoadsAtOnceAndTheNextOverlayShowsTheNextStepWithNoSecondAd()
    {
        Enter("");
        Show("煎东西", 0f);
        Host.Play(0.7f);
        Progress steps = Find("All/Steps0").GetComponent<Progress>();
        // With a 0 delay, the Steps0 progress is on index 1 after 0.7 s.
        Assert.Equal(1, steps.Index);
        // Skip loads 煎东西 by the next frame instead of waiting out the overlay, and the log line
        // for the no-skip path is never written.
        Host.Click(Find("All/Skip"));
        Host.Frame();
        Assert.Equal("煎东西", SceneManager.GetActiveScene().name);
        Host.Play(3);
        Assert.Null(Find("All"));
        Assert.False(Logged("没有点跳过按钮跳场景"));
        // A second SHOW_PROGRESS reuses the same Progress component, which moves on to index 2,
        // and UI_ShowAd is logged only once over both overlays.
        Show("摆盘", 0f);
        Host.Play(1);
        Assert.Equal(2, steps.Index);
        Assert.Equal(1, Debug.Logs.Count(l => l.StartsWith("UI_ShowAd")));
    }
}
