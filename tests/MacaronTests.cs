/*
 * Builds small scenes by hand for the macaron steps and for the oven, which the egg tart shares.
 * Each scene sits under a camera and a five-item ProgressCanvasMgr overlay, and the tests drive it
 * with taps, drags and timed holds. Every builder returns what its tests inspect: the sieve, the
 * colour bowl, the first piping bag, the BakeCtrl or the fail armature. The flow tests end by
 * waiting up to nine seconds for the next scene's name, so each step is shown to lead into the
 * next. The other tests pin edge rules: the sieve side lock, a paused bag, upward-only drags, a
 * button taken once, and a wrong bottle.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs 9 to 13: the macaron's flour, colour, piping, oven (also the egg tart's), cream and tops.
public class MacaronTests : World
{
    // A scene: camera, the recipe-steps overlay (SHOW_PROGRESS), then its own objects.
    static T Scene<T>(System.Func<T> build)
    {
        // The builder's result is captured inside the Host.Build callback and returned after one
        // frame has run.
        T made = default;
        Host.Build(() =>
        {
            MainCamera();
            GameObject p = Obj("Progress");
            Add<ProgressCanvasMgr>(p, "_goAll", Obj("All", p.transform), "_btnSkip", Add<Button>(Obj("Skip", p.transform)),
                "_items", Enumerable.Range(0, 5).Select(i => Obj("Steps", p.transform)).ToArray());
            made = build();
        });
        Host.Frame();
        return made;
    }

    /// <summary>
    /// Gives the object a BoxCollider2D at (x, y, 0) so that taps and drags can hit it.
    /// </summary>
    static GameObject Box(string name, Transform parent = null, float x = 0, float y = 0) => Obj(name, parent, new Vector3(x, y, 0), typeof(BoxCollider2D));

    static void Ends(string scene) => Assert.True(PlayUntil(() => SceneManager.GetActiveScene().name == scene, 9));

    static UnityArmatureComponent Arm(string name) => GameObject.Find(name).GetComponent<UnityArmatureComponent>();

    static DouMianFen Flour()
    {
        GameObject sieve = Obj("Sieve"), bar = Obj("Bar");
        Add<NormalProgress>(bar, "imgBar", Add<Image>(bar));
        Add<ParticleSystem>(sieve);
        // The two side handles sit two units to either side of the sieve.
        return Add<DouMianFen>(sieve, "ObjLeft", Box("L", sieve.transform, -2),
            "ObjRight", Box("R", sieve.transform, 2), "_goMianFen", Obj("MianFen"));
    }

    static void Shake(GameObject side) => Tap(side.transform.position);

    static float Bar() => NormalProgress.Instance.imgBar.fillAmount;

    [Fact]
    public void ShakingTiltsTheSieveRaisesTheFlourFillsTheBarThenColour()
    {
        DouMianFen sieve = Scene(Flour);
        // One left shake tilts the sieve to 5 degrees and raises the flour to y 0.2. Six more
        // shakes, seven in all, fill the bar.
        Shake(sieve.ObjLeft);
        Assert.Equal(5, sieve.transform.localEulerAngles.z, 3);
        Assert.Equal(0.2f, GameObject.Find("MianFen").transform.position.y, 3);
        // The sequence never has more than three same-side shakes in a row, so no shake is lost to
        // the side lock.
        foreach (bool left in new[] { false, false, true, true, true, false })
            Shake(left ? sieve.ObjLeft : sieve.ObjRight);
        Assert.Equal(1, Bar());
        Ends("加颜色");
    }

    [Fact]
    public void ASideLocksOnceLeanedThreeTapsAndTheOtherSideFreesIt()
    {
        DouMianFen sieve = Scene(Flour);
        Collider2D left = sieve.ObjLeft.GetComponent<BoxCollider2D>();
        // Four left shakes in a row disable the left collider, so a fifth left shake adds nothing
        // and the bar stays at 4/7. A right shake then re-enables the left side and adds the fifth
        // seventh.
        for (int i = 0; i < 4; i++)
            Shake(sieve.ObjLeft);
        Assert.False(left.enabled);
        Shake(sieve.ObjLeft);
        Assert.Equal(4 / 7f, Bar(), 3);
        Shake(sieve.ObjRight);
        Assert.True(left.enabled);
        Assert.Equal(5 / 7f, Bar(), 3);
    }

    // A tool at (-3, 0) with its armature, dropped on hit (or on a zone of its step).
    static GameObject Tool<T>(string name, Transform parent, GameObject hit, params object[] fields) where T : Common_Item
    {
        // The tool starts at (-3, 0), and its Bone child has the "Use" animation. With no hit
        // object given, a new "Hit" box under the parent becomes the drop target.
        GameObject go = Box(name, parent, -3);
        Bone(Obj("Bone", go.transform), "Use", 1, 1);
        Add<T>(go, "objTouch", go, "objHit", hit ?? Box("Hit", parent), "DelayTime", 1f, "BoneAnim", "Use");
        return Add<T>(go, fields).gameObject;
    }

    static UnityArmatureComponent Colour()
    {
        // The bowl armature holds the three animations that the tools and stir items can trigger.
        UnityArmatureComponent bowl = Bone(Box("Bowl"), "AddRed", 1, 1, "AddBlue", 1, 1, "AddWhite", 1, 1);
        GameObject[] stirs = new GameObject[2], steps = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            (stirs[i] = Tool<FoodMake_Item>("Stir", null, bowl.gameObject, "DoneMessage", "FINISH_STEP", "IsDestroy", true)).SetActive(false);
            steps[i] = Host.Prefab(Obj("Step"));
        }
        // Step 0 is a spoon that makes the bowl play "AddRed"; step 1 is a bottle that plays
        // "AddBlue".
        Tool<FoodMake_Item>("Spoon", steps[0].transform, null, "StartMessage", "Play_Bone_Anim", "TargetBoneAnim", "AddRed");
        Tool<FoodMake_SoyBottle>("Bottle", steps[1].transform, null, "StartMessage", "Play_Bone_Anim", "BoneAnim", "AddBlue",
            "animationSoyBottle", Add<UnityEngine.Animation>(steps[1]), "psEffect", Add<ParticleSystem>(steps[1]));
        Add<AddColorMgr>(Obj("AddColorMgr"), "_bone", bowl, "_goStepArr", steps, "_goTouchItemArr", stirs);
        return bowl;
    }

    [Fact]
    public void EachToolThenItsStirItemPlayTheBowlThenPiping()
    {
        UnityArmatureComponent bowl = Scene(Colour);
        // Every tool and stir item starts at (-3, 0), so the same drag to the bowl works at each
        // stage.
        Vector2 tool = new Vector2(-3, 0);
        foreach (string anim in new[] { "AddRed", "AddBlue" })
        {
            Drag(tool, Vector2.zero);
            Host.Play(1.6f);
            Assert.Equal(anim, bowl.animation.lastAnimationState.name);
            Assert.NotNull(GameObject.Find("Stir"));
            Drag(tool, Vector2.zero);
            Host.Play(2.1f);
            // After the red step's stir the bowl has moved on to "AddWhite", while after the blue
            // step's stir it still shows "AddBlue".
            Assert.Equal(anim == "AddRed" ? "AddWhite" : anim, bowl.animation.lastAnimationState.name);
        }
        Ends("挤酱料");
    }

    static GameObject Pipe()
    {
        // Two items at x = -3 and 3, each holding a bag that presses its own cream armature. Only
        // the first starts active.
        GameObject[] items = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            items[i] = Obj("Item", null, new Vector3(i * 6 - 3, 0, 0));
            Add<PressPastryBag>(Bone(Box("Bag", items[i].transform), "Press", 1, 1).gameObject, "_targetBone", Bone(Obj("Cream" + i), "Cream", 1, 1),
                "PressTime", 1f, "BoneAnimName", "Press", "TargetBoneAnimName", "Cream");
            items[i].SetActive(i == 0);
        }
        Add<PressPastryMgr>(Obj("PressPastryMgr"), "_items", items);
        // Returns the first bag so a test can watch it hide.
        return items[0].transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// True when the camera is exactly at (x, 0, -10) and its orthographic size is within 0.01 of
    /// the given size.
    /// </summary>
    static bool Looks(float x, float size) => Camera.main.transform.position == new Vector3(x, 0, -10) && Mathf.Abs(Camera.main.orthographicSize - size) < 0.01f;

    static void Hold(float x, float seconds)
    {
        Vector2 at = new Vector2(x, 0);
        // Presses, holds for the given seconds and releases; the extra frame lets the release be
        // handled.
        Host.MouseDown(at);
        Host.Play(seconds);
        Host.MouseUp(at);
        Host.Frame();
    }

    [Fact]
    public void HoldingEachBagPressesItAndItsCreamThenTheOven()
    {
        GameObject bag = Scene(Pipe);
        // After two seconds the camera frames the first bag at size 2.5. Holding past the
        // one-second PressTime hides the bag and completes its cream, and two seconds later the
        // camera is on the second bag. After the last bag it pulls back to (0, 0) at size 5.3.
        Host.Play(2);
        Assert.True(Looks(-3, 2.5f));
        Hold(-3, 1.1f);
        Assert.False(bag.activeSelf);
        Assert.True(Arm("Cream0").animation.lastAnimationState.isCompleted);
        Host.Play(2);
        Assert.True(Looks(3, 2.5f));
        Hold(3, 1.1f);
        Assert.True(Arm("Cream1").animation.lastAnimationState.isCompleted);
        Host.Play(1);
        Assert.True(Looks(0, 5.3f));
        Ends("烤马卡龙");
    }

    [Fact]
    public void ABagKeepsItsPressOnReleaseAndResumesIt()
    {
        GameObject bag = Scene(Pipe);
        Host.Play(2);
        // An early release keeps the cream near 0.5 seconds. The bag sits 0.17 lower for each
        // unpressed second: time 0.5 gives y = -0.085. A further 0.55 seconds completes the
        // one-second press.
        Hold(-3, 0.5f);
        Host.Play(1);
        float time = Arm("Cream0").animation.lastAnimationState.currentTime;
        Assert.InRange(time, 0.45f, 0.5f);
        Assert.Equal(time * 0.17f - 0.17f, bag.transform.localPosition.y, 4);
        Hold(-3, 0.55f);
        Assert.False(bag.activeSelf);
    }

    static BakePhaseData Phase(float x, string done)
    {
        // Each phase's touch strip starts hidden at height -2 and needs an upward drag of 2 units.
        GameObject touch = Box("Touch", null, x, -2);
        touch.SetActive(false);
        return new BakePhaseData { objTouch = touch, MoveLength = 2, DoneMessage = done };
    }

    static BakeCtrl Oven(Dish dish)
    {
        GameObject tray = Obj("TuoPan"), open = Obj("DoorOpen"), closed = Obj("DoorClose"), canvas = Obj("Canvas"), dial = Obj("Dial");
        // The dial starts at 90 degrees.
        dial.transform.eulerAngles = Vector3.forward * 90;
        Bone(Obj("Fire", tray.transform), "Bake", 1, 1);
        closed.SetActive(false);
        Add<BakeMgr>(Obj("BakeMgr"), "CurDish", dish, "_tuoPan", tray, "_doorOpen", open, "_doorClose", closed, "_goCanvas", canvas,
            "_btnOpen", Add<Button>(Obj("Button", canvas.transform)), "_goMiaoZhen", dial);
        // The tray phase is at x -3 and the door phase at x 3, with done messages "TuoPan" and
        // "DoorOpen".
        return Add<BakeCtrl>(Obj("BakeCtrl"), "PhaseData", new[] { Phase(-3, "TuoPan"), Phase(3, "DoorOpen") });
    }

    static void Up(float x, float from, float to) => Drag(new Vector2(x, from), new Vector2(x, to));

    static void CloseDoor()
    {
        // Each drag rises 3 units, more than the MoveLength of 2, so both phases complete.
        Up(-3, -2, 1);
        Up(3, -2, 1);
        Host.Play(1);
    }

    static float Dial() => GameObject.Find("Dial").transform.eulerAngles.z;

    [Theory]
    [InlineData(Dish.马卡龙, "加酱料")]
    [InlineData(Dish.蛋挞, "摆盘")]
    public void TrayDoorAndButtonTurnTheDialOnceThenTheFlamesBake(Dish dish, string next)
    {
        Scene(() => Oven(dish));
        CloseDoor();
        // Closing leaves the tray at y 0.65, removes the open door and shows the closed one. The
        // button then turns the dial to 270 within three seconds and back to 90 as the canvas
        // goes, and the flames then play "Bake".
        Assert.Equal(0.65f, GameObject.Find("TuoPan").transform.position.y, 3);
        Assert.True(GameObject.Find("DoorOpen") == null && GameObject.Find("DoorClose"));
        Host.Click(GameObject.Find("Button"));
        Host.Play(3);
        Assert.Equal(270, Dial(), 0);
        Assert.True(PlayUntil(() => GameObject.Find("Canvas") == null, 3.1f));
        Assert.Equal(90, Dial(), 0);
        Host.Play(1.6f);
        Assert.Equal("Bake", Arm("Fire").animation.lastAnimationState.name);
        Host.Play(3);
        Assert.True(Looks(0, 5.3f));
        // The dish picks the next scene: "加酱料" for the macaron, "摆盘" for the egg tart.
        Ends(next);
    }

    [Fact]
    public void DragsCountOnlyUpwardAndAboveTheLastRelease()
    {
        BakeCtrl ctrl = Scene(() => Oven(Dish.马卡龙));
        System.Func<float> moved = () => (float)Host.Get(ctrl, "_curMoveLength");
        // A downward drag counts nothing, and -2 to -1 counts 1. A drag ending at -1.2, below the
        // last release at -1, adds nothing, and the next drag to -0.5 brings the total to 1.75.
        Up(-3, -2, -3);
        Assert.Equal(0, moved());
        Up(-3, -2, -1);
        Assert.Equal(1, moved(), 3);
        Up(-3, -2, -1.2f);
        Assert.Equal(1, moved(), 3);
        Up(-3, -2, -0.5f);
        Assert.Equal(1.75f, moved(), 3);
        // the last phase done on the frame of the release: the drags end there
        Up(-3, -2, 0);
        // The door drag is made by hand so that its move and release fall on the same frame. The
        // control must still end in the wait state.
        Host.MouseDown(new Vector2(3, -2));
        Host.Frame();
        Host.MouseMove(new Vector2(3, 1));
        Host.MouseUp(new Vector2(3, 1));
        Host.Frame();
        Assert.Equal(Common_Item.State.wait, ctrl.state);
    }

    [Fact]
    public void TheButtonIsDeadUntilTheDoorClosesAndTakenOnce()
    {
        Scene(() => Oven(Dish.马卡龙));
        GameObject button = GameObject.Find("Button");
        // Before the door is closed, a click leaves the dial at 90. After closing, two clicks a
        // second apart bring it to 330, and "倒计时音效" is logged only once.
        Host.Click(button);
        Host.Play(1);
        Assert.Equal(90, Dial(), 0);
        CloseDoor();
        Host.Click(button);
        Host.Play(1);
        Host.Click(button);
        Host.Play(1);
        Assert.Equal(330, Dial(), 0);
        Assert.Single(Debug.Logs, l => l == "倒计时音效");
    }

    static UnityArmatureComponent Cream()
    {
        GameObject[] bottoms = new GameObject[2], tops = new GameObject[2], bottles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Bottoms and tops are prefabs with colours 0 and 1. The bottles, tagged "Bottle", sit
            // at x -1.5 and 1.5.
            bottoms[i] = Arg(Host.Prefab(Obj("Bottom", null, Vector3.down * 2)), i, "MacaronBottom");
            bottles[i] = Arg(Box("Bottle", null, i * 3 - 1.5f, -4), i, "Bottle");
            tops[i] = Arg(Host.Prefab(Obj("Top")), i);
            // Each top has a cream armature and a piece three units up with gravity 0. The piece
            // stays put until the wrong-colour path, where the test later finds gravity 1.
            Add<MacaronTop>(tops[i], "_bone", Bone(Obj("Cream", tops[i].transform), "CreamOnBread1", 0.4f, 1),
                "_macaronTop", Add<Rigidbody2D>(Obj("Piece", tops[i].transform, Vector3.up * 3), "gravityScale", 0f).gameObject);
        }
        UnityArmatureComponent fail = Bone(Obj("Fail"), "Step", 0.5f, 1);
        fail.gameObject.SetActive(false);
        // A LayerMask of -1 has every layer bit set.
        Add<AddPastry>(Obj("Scripts"), "Mask", (LayerMask)(-1), "_preBottoms", bottoms, "_preTops", tops, "_bottles", bottles, "_failAnim", fail);
        return fail;
    }

    /// <summary>
    /// Sets the tag and adds a MacaronArg with the colour index cast to MacaronColor.
    /// </summary>
    static GameObject Arg(GameObject go, int colour, string tag = "Untagged")
    {
        go.tag = tag;
        Add<MacaronArg>(go, "MacaronColor", (MacaronColor)colour);
        return go;
    }

    static GameObject Bottom() => GameObject.FindGameObjectWithTag("MacaronBottom");

    // Taps the bottle of the bottom's colour, or another.
    static void Pick(bool right)
    {
        // Picks the first bottle whose colour matches the current bottom when right is true, or
        // differs from it when false.
        MacaronColor colour = Bottom().GetComponent<MacaronArg>().MacaronColor;
        Tap(GameObject.FindGameObjectsWithTag("Bottle").First(b => (b.GetComponent<MacaronArg>().MacaronColor == colour) == right).transform.position);
    }

    [Fact]
    public void TheRightBottleCreamsAndTopsEachBottomThenEating()
    {
        Scene(Cream);
        for (int i = 0; i < 2; i++)
        {
            GameObject bottom = Bottom();
            Pick(true);
            // A right pick brings the piece to local y -1 and changes its scale. 1.5 seconds later
            // the bottom and the piece are gone, and only the first round leaves another bottom.
            Host.Play(1.6f);
            Transform piece = GameObject.Find("Piece").transform;
            Assert.Equal(-1, piece.localPosition.y, 3);
            Assert.NotEqual(Vector3.one, piece.localScale);
            Host.Play(1.5f);
            Assert.True(bottom == null && piece == null);
            Assert.Equal(i == 0, Bottom() != null);
        }
        Ends("吃东西");
    }

    [Fact]
    public void AWrongBottleDropsTheTopKeepsTheBottomAndTapsWait()
    {
        UnityArmatureComponent fail = Scene(Cream);
        GameObject bottom = Bottom();
        // After a wrong pick, a right tap one second later is ignored. The piece falls under
        // gravity past x 1, and the fail armature plays "Step". Two seconds on, both are gone, the
        // same bottom remains, and a right pick brings a new piece.
        Pick(false);
        Host.Play(1);
        Pick(true);
        Host.Play(1.2f);
        Transform piece = GameObject.Find("Piece").transform;
        Assert.True(piece.GetComponent<Rigidbody2D>().gravityScale == 1 && piece.position.x > 1);
        Assert.False(Object.FindObjectOfType<AddPastry>().IsRightColor);
        Assert.True(fail.gameObject.activeSelf && fail.animation.lastAnimationState.name == "Step");
        Host.Play(2);
        Assert.True(piece == null);
        Assert.False(fail.gameObject.activeSelf);
        Assert.Same(bottom, Bottom());
        Pick(true);
        Host.Frame();
        Assert.NotNull(GameObject.Find("Piece"));
    }
}
