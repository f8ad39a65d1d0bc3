/*
 * Drives the dough jobs through a scene host: each test builds its scene, sends pointer drags and
 * played time, then checks clip names, cut state and the scene it ends on. Play adds the camera
 * and the hidden steps overlay before the test's own objects. Tool, Board and P make the tool
 * prefabs, cutting boards and cut phases that Eggs, Knead and Press wire into their controllers by
 * field name. Hold and Release split a drag so a test can inspect a cut mid-gesture, and S, L and
 * T read the cut's private state, its length and its clip time.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static CutDirection;
using static CutType;
using static SceneKit;

// Jobs 5, 6, 7 and the tools and cuts they run on.
public class DoughTests : World
{
    /// <summary>
    /// From and To are a tool's start and its drop target. Knife is Food plus the phases' knifePos
    /// To, (0, 1) + (2, 0) = (2, 1), which is where the wrong-way test expects each knife to sit.
    /// </summary>
    static readonly Vector2 From = new Vector2(-4, 0), To = new Vector2(2, 0), Knife = new Vector2(2, 1), Food = new Vector2(0, 1);

    // Camera, the steps overlay (loads the scene SHOW_PROGRESS names), build's objects.
    static void Play(System.Action build)
    {
        Host.Build(() =>
        {
            MainCamera();
            // The overlay gets five items under All; the Skip button needs an Image as well as the
            // Button.
            GameObject pc = Obj("ProgressCanvas"), all = Obj("All", pc.transform);
            Add<ProgressCanvasMgr>(pc, "_goAll", all, "_items", System.Array.ConvertAll(new int[5], i => Obj("I", all.transform)),
                "_btnSkip", Obj("Skip", all.transform, default, typeof(Image), typeof(Button)).GetComponent<Button>());
            // All starts hidden, after the manager has been handed it.
            all.SetActive(false);
            build();
        });
        // One frame after building lets the new components start before any input arrives.
        Host.Frame();
    }

    /// <summary>
    /// Plays until the named scene is active; the test fails if it has not become active within 7.
    /// </summary>
    static void EndsOn(string scene) => Assert.True(PlayUntil(() => SceneManager.GetActiveScene().name == scene, 7));

    /// <summary>
    /// Name of the last clip started on the armature of the active object with this name.
    /// </summary>
    static string Last(string name) => GameObject.Find(name).GetComponent<UnityArmatureComponent>().animation.lastAnimationState.name;

    // A tool prefab: drag From onto its Hit at To.
    static GameObject Tool(string anim)
    {
        // The tool sits at From and its Hit at To, both with box colliders; root is what gets
        // turned into the cloned prefab.
        GameObject root = Obj("Step"), tool = Obj("Tool", root.transform, From, typeof(BoxCollider2D));
        // DelayTime is 1, so the tests play 1.1 s after each drop before checking that the named
        // clip played.
        Add<FoodMake_Item>(tool, "objTouch", tool, "objHit", Obj("Hit", root.transform, To, typeof(BoxCollider2D)),
            "StartMessage", "Play_Bone_Anim", "TargetBoneAnim", anim, "DoneMessage", "Next_Item", "BoneAnim", "Use",
            "DelayTime", 1f, "IsDestroy", true, "IsShowTip", true);
        Bone(tool, "Use", 1, 1);
        return Host.Prefab(root);
    }

    /// <summary>
    /// Every phase ends at To as knifePos with cutRange 3 and cutLength 1; only direction and type
    /// vary between tests.
    /// </summary>
    static CutPhaseData P(CutDirection d, CutType t = fromTo) =>
        new CutPhaseData { cutDirection = d, cutType = t, knifePos = To, cutRange = 3, cutLength = 1 };

    // Food at Food (phase i plays Cut{i}, Over{i}), a knife a phase at Knife.
    static GameObject Board(string post, params CutPhaseData[] phases)
    {
        GameObject go = Obj("Board", null, Food);
        // Phase i gets the clips Cut i and Over i, so the end of the first phase shows as Over0.
        UnityArmatureComponent food = Bone(Obj("Food", go.transform, default, typeof(BoxCollider2D)));
        // Each phase also gets its own knife under the board, hidden until its turn.
        for (int i = 0; i < phases.Length; i++)
        {
            food.AddAnimation(phases[i].cutAnimationName = "Cut" + i, 1);
            food.AddAnimation(phases[i].cutOverAnimationName = "Over" + i, 1);
            (phases[i].objWith = Obj("Knife" + i, go.transform, default, typeof(BoxCollider2D))).SetActive(false);
        }
        // post is the event name the board sends once all its phases are done.
        Add<CutFood>(go, "food", food, "postNotifyEvent", post, "cutPhaseData", phases);
        return go;
    }

    static void Eggs(Dish dish)
    {
        // One filter clip per drop, three in all; the tool prefab passes an empty clip name.
        Add<SplitEgg>(Bone(Obj("Filter"), "Filt1", 1, 1, "Filt2", 1, 1, "Filt3", 1, 1).gameObject, "CurDish", dish, "_goPre", Tool(""));
    }

    static void Knead()
    {
        // The fold is a single upward peel, hidden at first; the kneading test expects a CutFood
        // only after the second tool.
        GameObject fold = Board("Knead_Dough_Finish", P(up, peel));
        fold.SetActive(false);
        Add<KneadDough>(Obj("Knead"), "_bone", Bone(Obj("Dough"), "Knead1", 1, 1, "Knead2", 1, 1),
            "_goStepArr", new[] { Tool("Knead1"), Tool("Knead2") }, "_goFold", fold);
    }

    static void Press()
    {
        // The progress bar starts hidden; the press test expects it active once the first board is
        // gone.
        GameObject bar = Obj("Bar");
        bar.SetActive(false);
        // The first board takes a down cut, then a left-right cut; the second takes one downward
        // peel. Both are prefabs, cloned in turn.
        Add<CutPressDough>(Obj("CutPress"), "_goEffect", Obj("Effect", null, default, typeof(ParticleSystem)), "_goProgress", bar,
            "_goPreDoughs", new[] { Host.Prefab(Board("Lv4CutDough", P(down), P(leftRight))),
                Host.Prefab(Board("Lv4PressDough", P(down, peel))) });
    }

    static CutFood Rig(params CutPhaseData[] phases)
    {
        // The scene holds one board, so the single CutFood found is that board's.
        Play(() => Board("Done", phases));
        return Object.FindObjectOfType<CutFood>();
    }

    /// <summary>
    /// Presses at from and moves in equal steps to to, one frame each, without letting go. With
    /// steps 2 from x 0 to x 2 the pointer visits x 1, then x 2.
    /// </summary>
    static void Hold(Vector2 from, Vector2 to, int steps = 10)
    {
        Host.MouseDown(from);
        Host.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Host.MouseMove(Vector3.Lerp(from, to, (float)i / steps));
            Host.Frame();
        }
    }

    static void Release()
    {
        // Lets go where the pointer last was, converted to world units.
        Host.MouseUp(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        Host.Frame();
    }

    /// <summary>
    /// S, L and T read the cut's private state and length and the food clip's current time.
    /// </summary>
    static string S(CutFood cut) => Host.Get(cut, "cutState").ToString();
    static float L(CutFood cut) => (float)Host.Get(cut, "cutLength");
    static float T(CutFood cut) => cut.food.animation.lastAnimationState.currentTime;

    [Theory]
    [InlineData(Dish.油条, "和面团")]
    [InlineData(Dish.华夫饼, "华夫饼搅拌")]
    public void EggsFilteredThreeTimesThenTheDishsNextStep(Dish dish, string next)
    {
        // The tool is dragged onto its Hit three times; each drop should play the next filter
        // clip.
        Play(() => Eggs(dish));
        for (int i = 1; i <= 3; i++)
        {
            Drag(From, To);
            Host.Play(1.1f);
            Assert.Equal("Filt" + i, Last("Filter"));
        }
        EndsOn(next);
    }

    [Fact]
    public void KneadingStepsInTurnThenTheFoldsCut()
    {
        Play(Knead);
        for (int i = 1; i <= 2; i++)
        {
            Drag(From, To);
            Host.Play(1.1f);
            Assert.Equal("Knead" + i, Last("Dough"));
            // No tool item is left after a step, and a CutFood exists only once the second step
            // has shown the fold.
            Assert.Null(Object.FindObjectOfType<FoodMake_Item>());
            Assert.Equal(i == 2, Object.FindObjectOfType<CutFood>() != null);
            Host.Play(1);
        }
        // The fold is an upward peel, dragged from the food itself.
        Drag(Food, Food + Vector2.up * 3);
        EndsOn("切面团");
    }

    [Fact]
    public void CutAndPressPhasesStepByStepThenFry()
    {
        Play(Press);
        CutFood cut = Object.FindObjectOfType<CutFood>();
        // Phase 0 is a down cut, started on the knife.
        Drag(Knife, Knife + Vector2.down * 3);
        Assert.Equal("Over0", Last("Food"));
        Host.Play(1.1f);
        // Phase 1 is left-right, and a leftward drag finishes it.
        Drag(Knife, Knife + Vector2.left * 2);
        Assert.Equal("Over1", Last("Food"));
        Host.Play(1.1f);
        Assert.True(GameObject.Find("Effect").GetComponent<ParticleSystem>().isPlaying);
        // 1.8 s after the effect starts the board is still there; after a further 0.3 s it is gone
        // and the bar shows.
        Host.Play(1.8f);
        Assert.True(cut != null);
        Host.Play(0.3f);
        Assert.True(cut == null && GameObject.Find("Bar").activeSelf);
        // The second board's downward peel leads to the next scene.
        Drag(Food, Food + Vector2.down * 3);
        EndsOn("炸油条");
    }

    [Fact]
    public void AToolDroppedOffTargetGoesBackAndInWaitIgnoresTaps()
    {
        Play(() => Eggs(Dish.油条));
        FoodMake_Item tool = Object.FindObjectOfType<FoodMake_Item>();
        Transform tips = Singleton<Tips_Touch>.Instance.transform;
        Assert.NotNull(tips.Find("Tool"));
        Drag(From, new Vector2(0, 3));
        Assert.Equal((Vector3)From, tool.transform.position);
        Assert.Null(tips.Find("Tool"));
        Drag(From, To);
        Assert.Equal(Common_Item.State.wait, tool.state);
        Drag(To, new Vector2(0, 3));
        Assert.Equal((Vector3)To, tool.transform.position);
    }

    [Theory]
    [InlineData(leftRight, -1, 0)]
    [InlineData(upDown, 0, 1)]
    [InlineData(up, 0, 1)]
    [InlineData(down, 0, -1)]
    [InlineData(left, -1, 0)]
    [InlineData(right, 1, 0)]
    [InlineData(LeftUpToRightDown, 1, -1)]
    [InlineData(RightUpToLeftDown, -1, -1)]
    public void WrongWayCountsNothingAndOneWayCutsLetGoOffTheKnife(CutDirection d, float x, float y)
    {
        CutFood cut = Rig(P(d));
        // up is the first one-way direction, so leftRight and upDown are two-way. Their wrong move
        // swaps x and y (across), while a one-way wrong move is the reverse.
        bool twoWay = d < up; // wrong is across
        // E.g. leftRight (-1, 0) moves by (0, -2), across; right (1, 0) moves by (-2, 0),
        // backwards.
        Hold(Knife, Knife + (twoWay ? new Vector2(y, x) : new Vector2(-x, -y)) * 2);
        Assert.Equal(0f, L(cut));
        Assert.Equal((Vector3)Knife, cut.cutPhaseData[0].objWith.transform.position);
        // A two-way cut stays in cutting at zero length, while a one-way cut stays in wait; in
        // both the knife has not moved.
        Assert.Equal(twoWay ? "cutting" : "wait", S(cut));
        Release();
        // The right way for 3 units, the cutRange, must still finish phase 0 after the wrong try.
        Drag(Knife, Knife + new Vector2(x, y) * 3);
        Assert.Equal("Over0", Last("Food"));
    }

    [Fact]
    public void ReleaseMidCutOrInCutOverAndGrabAgainThenFinishOnce()
    {
        var done = new List<string>();
        // done collects the key of each FINISH_STEP message, so duplicates show up.
        MessageCenter.AddMsgListener("FINISH_STEP", m => done.Add(m.Key));
        CutFood cut = Rig(P(right), P(down));
        Transform knife = cut.cutPhaseData[0].objWith.transform;
        // Half a unit right, then let go: the test expects wait, a length of 0.4 and the clip held
        // at 0.4 s.
        Drag(Knife, Knife + Vector2.right / 2, 5);
        Assert.Equal("wait", S(cut));
        Assert.Equal(0.4f, L(cut), 3);
        Assert.Equal(0.4f, T(cut), 3);
        // The second grab starts where the knife now is; finishing the move leaves cutOverWait.
        Drag(knife.position, knife.position + Vector3.right * 2);
        Assert.Equal("cutOverWait", S(cut));
        // Moving back in cutOverWait changes nothing.
        Hold(knife.position, knife.position + Vector3.left * 2, 2);
        Assert.Equal("cutOverWait", S(cut));
        Release();
        // A new grab moving right enters cutOver and resets the length to 0.
        Hold(knife.position, knife.position + Vector3.right);
        Assert.Equal("cutOver", S(cut));
        Assert.Equal(0f, L(cut));
        Release();
        // A second later phase 0 is done: back to wait, with its knife hidden.
        Host.Play(1);
        Assert.Equal("wait", S(cut));
        Assert.False(knife.gameObject.activeSelf);
        // Two downward drags for the down phase; done must still hold a single Done, and the cut
        // ends finished.
        for (int i = 0; i < 2; i++)
        {
            Drag(Knife, Knife + Vector2.down * 2);
            Host.Play(1.1f);
        }
        Assert.Equal(new[] { "Done" }, done);
        Assert.Equal("finished", S(cut));
    }

    [Fact]
    public void UnlimitedCutFollowsTheAngleAndCountsVerticalMoves()
    {
        CutFood cut = Rig(P(unlimited, peel));
        // The pointer ends at (0, 1.5), the offset in the comment below, and the clip time follows
        // that angle.
        Hold(Food, Food + Vector2.up / 2, 5);
        // (-2, .5) from the knife: -14°
        Assert.Equal(0.656f, T(cut), 3);
        Assert.Equal(0.4f, L(cut), 3);
        // Moving far away to (3, 0) returns the cut to wait.
        Host.MouseMove(new Vector2(3, 0));
        Host.Frame();
        Assert.Equal("wait", S(cut));
        Release();
        // A downward peel from the food then finishes the phase.
        Hold(Food, Food + Vector2.down, 5);
        Assert.Equal("Over0", Last("Food"));
    }
}
