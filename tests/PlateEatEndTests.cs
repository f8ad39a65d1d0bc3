/*
 * Builds the plating, eating and ending scenes from hand-made prefabs and checks them through
 * Host. The plating tests cover the piping bag and items dragged onto their places. The eating
 * tests cover the child eating a dish piece by piece and coins that add to GameData.Gold and
 * PlayerPrefs. The ending tests cover the animations and voice lines that lead to the 游戏入口 scene.
 * Plating, Eating and Ending set up one scene each, and Eating also builds an ending, so tapping
 * every coin runs straight into it. Data, Scene, Anim, Voice and Shown read the state that the
 * assertions share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using Bones = DragonBones.UnityArmatureComponent;
using Object = UnityEngine.Object;

// Jobs 20 to 22: plating (摆盘), eating and coins (吃东西), the ending.
public class PlateEatEndTests : World
{
    static GameData Data => SingletonNormal<GameData>.Instance;
    static string Scene => SceneManager.GetActiveScene().name;
    static string Anim(GameObject go) => go.GetComponent<Bones>().animation.lastAnimationState.name;
    static AudioSource Voice() => (AudioSource)Host.Get(VoiceManager.Instance, "_source");
    static Game_Animations Shown => Object.FindObjectOfType<Game_Animations>();

    /// <summary>
    /// CurDish is set before the build; the four layouts hold 4, 2, 4 and 4 items, and the plating
    /// test drags four of them for 华夫饼.
    /// </summary>
    static void Plating(Dish dish)
    {
        Data.CurDish = dish;
        MainCamera();
        Obj("Finger", Obj("Finger_Tips", null, default, typeof(Finger_Tips)).transform);
        Add<BaiPanMgr>(Obj("BaiPanMgr"), "_preBaiPanDishes", new[] { 4, 2, 4, 4 }.Select(Layout).ToArray());
    }

    // A layout off the origin: n items below their places, the piping bag.
    static GameObject Layout(int n)
    {
        GameObject go = Host.Prefab(Obj("Layout", null, new Vector3(0, -2, 0)));
        for (int i = 0; i < n; i++)
        {
            // Item i and place i share x = 2i - 3 (i = 2 gives 1), with the place at local y 2 and
            // the item at -2, so a drag has to carry the item four units up.
            GameObject place = Obj("Place" + i, go.transform, new Vector3(2 * i - 3, 2, 0), typeof(SpriteRenderer));
            Add<BoxCollider2D>(place, "isTrigger", true);
            Add<BaiPanCtrl>(Obj("Item" + i, go.transform, new Vector3(2 * i - 3, -2, 0), typeof(PolygonCollider2D)), "Target", place);
        }
        GameObject berry = Obj("BlueBerry", go.transform), bag = Obj("Bag", go.transform, new Vector3(5, 0, 0), typeof(BoxCollider2D));
        berry.SetActive(false);
        Bone(bag, "AddPastry2", 1f, 1);
        // The bag fills over PressTime, 1 s: at 0.5 s the pastry's alpha is about a half, and
        // after 1.1 s the bag is gone and the BlueBerry shows.
        Add<BaiPanPressPastyBag>(bag, "PressTime", 1f, "_goBlueBerry", berry, "_sr", Add<SpriteRenderer>(Obj("Pastry", go.transform)));
        return go;
    }

    static void Eating()
    {
        MainCamera();
        // One food prefab for each Dish name and one role for each child; the clones are found by
        // PlayerName and CurDish, and coins fly to three slots at x -2, 0 and 2.
        Add<EatFoodMgr>(Obj("EatFoodMgr"), "_preFoods", Enum.GetNames(typeof(Dish)).Select(Food).ToArray(),
            "_preRoles", new[] { "小狗", "小鹿", "兔子", "猴子", "浣熊" }.Select(Role).ToArray(),
            "_preGold", Host.Prefab(Obj("Gold", null, default, typeof(CircleCollider2D), typeof(Gold))),
            "_goldPos", new[] { -2, 0, 2 }.Select(x => Obj("Slot", null, new Vector3(x, 0, 0)).transform).ToArray());
        // The ending is built alongside with 1 s armatures, so the eating test can wait for it.
        Ending(1);
    }

    static GameObject Role(string name)
    {
        GameObject go = Host.Prefab(Obj(name));
        // Eat, then Delicious, then Idle; the eating test sees them in that order.
        Bone(go, "Eat", 1f, 1, "Delicious", 1f, 1, "Idle", 1f, 0);
        Add<EatFoodRoleCtrl>(go);
        Obj("Mouth", go.transform, new Vector3(0, 1, 0));
        return go;
    }

    static GameObject Food(string name)
    {
        GameObject go = Host.Prefab(Obj(name));
        // Two pieces per food: after 4 s one is left, and the whole dish is gone once the coins
        // are still.
        Add<FoodCtrl>(go, "_foods", new[] { -1, 1 }.Select(x => Obj("Piece", go.transform, new Vector3(x, -1, 0), typeof(SpriteRenderer))).ToArray());
        return go;
    }

    // Each dish's ending, its armatures len seconds long.
    static void Ending(float len)
    {
        // colors and BtnColors hold one colour each; the ending test finds red on the first image
        // and green on the Skip button.
        Add<GameEnd>(Obj("GameEnd", null, default, typeof(Canvas)), "prefAnimations", Enumerable.Range(0, 5).Select(i => End(i, len)).ToArray(),
            "colors", new[] { Color.red }, "BtnColors", new[] { Color.green });
    }

    static GameObject End(int i, float len)
    {
        GameObject go = Host.Prefab(Obj("End" + i));
        Add<Game_Animations>(go, "animationLeft", Side(go, len), "animationRight", Side(go, len), "_txtTitle", Add<Text>(Obj("Title", go.transform)),
            "_btnSkip", Add<Button>(Obj("Skip", go.transform, default, typeof(Image))), "imgs", new[] { Add<Image>(Obj("Bg", go.transform)) });
        return go;
    }

    static UnityEngine.Animation Side(GameObject end, float len)
    {
        // Each side starts inactive with a Step armature len seconds long, plus a legacy Animation
        // that the ending test checks for isPlaying.
        GameObject go = Bone(Obj("Side", end.transform), "Step", len, 0).gameObject;
        go.SetActive(false);
        return Add<UnityEngine.Animation>(go);
    }

    static void StartEnding(float len)
    {
        Host.Build(() => { MainCamera(); Ending(len); });
        // The ending starts on PLAY_GAMEOVER_ANIM; one frame later a Game_Animations chosen by
        // CurDish is alive, so 华夫饼 gives End3(Clone).
        MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        Host.Frame();
    }

    [Fact]
    public void PlatingFillsTheBagThenItemsSnapOnTheirPlacesAndTheFourthLoadsEating()
    {
        Host.Build(() => Plating(Dish.华夫饼));
        Host.Frame();
        GameObject bag = GameObject.Find("Bag");
        Host.MouseDown(bag.transform.position);
        Host.Play(0.5f);
        // Half-way through the 1 s press, the pastry's alpha lies between 0.4 and 0.6.
        Assert.InRange(GameObject.Find("Pastry").GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Assert.Equal("AddPastry2", Anim(bag));
        Host.Play(0.6f);
        Assert.False(bag.activeSelf);
        Assert.NotNull(GameObject.Find("BlueBerry"));
        Host.MouseUp(default);

        for (int i = 0; i < 4; i++)
        {
            Transform item = GameObject.Find("Item" + i).transform, place = GameObject.Find("Place" + i).transform;
            Drag(item.position, place.position);
            Host.Play(0.4f);
            Assert.True(item.position == place.position);
            Host.Play(1.7f);
            // Each item snaps onto its place within 0.4 s; the scene name stays empty after the
            // first three, and the fourth loads 吃东西 within 2.1 s more.
            Assert.Equal(i < 3 ? "" : "吃东西", Scene);
        }
    }

    [Fact]
    public void AnItemDroppedOffItsPlaceGoesBackAndCanBeTakenAgain()
    {
        Host.Build(() => Plating(Dish.油条));
        Host.Frame();
        GameObject finger = GameObject.Find("Finger_Tips");
        Transform item = GameObject.Find("Item0").transform, place = GameObject.Find("Place0").transform;
        Vector2 from = item.position, off = from + Vector2.right * 1.5f;
        // The hint stays until the item is a unit away from where it started.
        Host.MouseDown(from);
        // Half a unit up leaves the hint showing; moving 1.5 units right and releasing hides it,
        // and the item, released off its place, turns its collider off and slides back to where it
        // started within 0.4 s.
        Host.MouseMove(from + Vector2.up * 0.5f);
        Host.Frames(2);
        Assert.True(finger.activeSelf);
        Host.MouseMove(off);
        Host.MouseUp(off);
        Host.Frames(2);
        Assert.False(finger.activeSelf);
        Assert.False(item.GetComponent<PolygonCollider2D>().enabled);
        Host.Play(0.4f);
        Assert.True((Vector2)item.position == from);
        Drag(from, place.position);
        // A second drag lands, and the item becomes a child of its place.
        Assert.Equal(place, item.parent);
    }

    // The coins out and still.
    static int Coins()
    {
        // Allows 8 s for a coin to appear, then 1.2 s more before _goldCount is read from
        // EatFoodMgr.
        Assert.True(PlayUntil(() => Object.FindObjectOfType<Gold>(), 8));
        Host.Play(1.2f);
        return (int)Host.Get(Object.FindObjectOfType<EatFoodMgr>(), "_goldCount");
    }

    [Fact]
    public void TheChildEatsPieceByPieceEachCoinTappedSavesAGoldThenTheEnding()
    {
        Data.PlayerName = "兔子";
        Data.CurDish = Dish.华夫饼;
        Data.Gold = 5;
        Host.Build(Eating);
        Host.Frame();
        GameObject child = GameObject.Find("兔子(Clone)"), dish = GameObject.Find("华夫饼(Clone)");
        Host.Play(4); // the second bite
        Assert.Equal(1, dish.transform.childCount);
        Assert.Equal("Eat", Anim(child));
        Assert.True(PlayUntil(() => Anim(child) == "Delicious", 5));
        int n = Coins();
        // Unity's == reports the destroyed dish as null.
        Assert.True(dish == null);
        Assert.Equal("Idle", Anim(child));
        // Two or three coins come out; the taps at x = 2i - 2, that is -2, 0 and 2, expect the
        // coins to rest on the slots in order. The ending shows only after the last tap and 2.1 s
        // more, and Gold and its PlayerPref both rise by n, for example 5 + 3 = 8.
        Assert.InRange(n, 2, 3);
        for (int i = 0; i < n; i++)
        {
            Assert.Null(Shown);
            Tap(new Vector2(2 * i - 2, 0));
            Host.Play(0.5f);
        }
        Host.Play(2.1f);
        Assert.NotNull(Shown);
        Assert.Equal(5 + n, Data.Gold);
        Assert.Equal(5 + n, PlayerPrefs.GetInt("Gold"));
    }

    [Fact]
    public void ACoinTappedAgainInFlightCountsOnce()
    {
        Data.PlayerName = "小狗";
        Host.Build(Eating);
        Coins();
        // Three taps on the same coin while it flies: Gold ends at 1, the pickup sound is logged
        // once, and with coins left the ending never shows.
        for (int i = 0; i < 3; i++)
            Tap(Object.FindObjectOfType<Gold>().transform.position);
        Host.Play(3);
        Assert.Equal(1, Data.Gold);
        Assert.Single(Debug.Logs, "拾取金币音效");
        Assert.Null(Shown);
    }

    [Fact]
    public void TheEndingPlaysTheDishsAnimationsAndLinesThenLoadsTheEntrance()
    {
        Data.CurDish = Dish.华夫饼;
        StartEnding(1);
        Game_Animations end = Shown;
        Assert.Equal("End3(Clone)", end.name);
        Assert.Equal(Color.red, end.imgs[0].color);
        Assert.Equal(Color.green, GameObject.Find("Skip").GetComponent<Image>().color);
        Assert.Equal("华夫饼1", Voice().clip.name);
        Host.Play(0.9f);
        // The left side plays Step while the right is still hidden; the right is playing about a
        // second later, and the entrance loads within 2 s more.
        Assert.Equal("Step", Anim(end.animationLeft.gameObject));
        Assert.False(end.animationRight.gameObject.activeSelf);
        Host.Play(1);
        Assert.True(end.animationRight.isPlaying);
        Assert.True(PlayUntil(() => Scene == "游戏入口", 2));
    }

    [Fact]
    public void TheEndingWaitsForBothTheAnimationsAndTheVoiceLines()
    {
        foreach (float len in new[] { 0.2f, 2f }) // the voice lines end last, then the animations
        {
            Fresh();
            StartEnding(len);
            // Waits until 0.2 s before max(0.8 + 2·len, 3): 2.8 s for len 0.2 and 4.6 s for len 2.
            // By then the faster part has finished (the animation for 0.2, the voice for 2), yet
            // no scene has loaded; 0.4 s later the entrance has.
            Host.Play(Math.Max(0.8f + 2 * len, 3) - 0.2f);
            Assert.True(len < 1 ? (bool)Host.Get(Shown, "_isAnimFinish") : VoiceManager.Instance.IsFinishEffect);
            Assert.Equal("", Scene);
            Host.Play(0.4f);
            Assert.Equal("游戏入口", Scene);
        }
    }

    [Fact]
    public void SkipLeavesForTheEntranceAndDropsTheQueuedLines()
    {
        StartEnding(1);
        Host.Play(1.5f);
        // Skip at 1.5 s stops the voice at once and empties VoiceManager's queued lines; the
        // entrance loads on the next frame.
        Host.Click(GameObject.Find("Skip"));
        Assert.False(Voice().isPlaying);
        Assert.Empty((Queue<string>)Host.Get(VoiceManager.Instance, "_voices"));
        Host.Frame();
        Assert.Equal("游戏入口", Scene);
    }
}
