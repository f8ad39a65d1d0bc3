/*
 * Drives the egg tart jobs in order: throwing eggs into cups, stamping irons onto a dough sheet,
 * pressing sheets and pouring filling. Each builder passes its objects to Scene, which adds the
 * camera and a one-item steps overlay and runs one frame. The tests then send taps, drags and
 * timed holds, and check log entries, clip names, private counters and, through Shows, the scene
 * that is active 6.1 s later.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs 16 to 19: the egg tart's eggs, stamping, pressing and pouring.
public class EggTartTests : World
{
    /// <summary>
    /// L and R are the two cups, Ladle is the spoon's spot, and P is the press; -P is where each
    /// sheet starts.
    /// </summary>
    static readonly Vector2 L = new Vector2(-5, -2), R = new Vector2(5, -2), Ladle = new Vector2(0, 2), P = new Vector2(3, 0);

    // Camera and the recipe-steps overlay, which loads the next scene.
    static void Scene(Action build)
    {
        Host.Build(() =>
        {
            MainCamera();
            GameObject canvas = Obj("ProgressCanvas"), all = Obj("All", canvas.transform);
            all.SetActive(false);
            // The overlay here has a single item and its Skip button outside All.
            Add<ProgressCanvasMgr>(canvas, "_goAll", all, "_items", new[] { Obj("Item", all.transform) },
                "_btnSkip", Obj("Skip", canvas.transform, default, typeof(Button)).GetComponent<Button>());
            build();
        });
        Host.Frame();
    }

    static void Shows(string scene)
    {
        // The scene change is checked after a fixed 6.1 s of play.
        Host.Play(6.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Counts exact matches in the log, so repeated sounds show up.
    /// </summary>
    static int Count(string log) => Debug.Logs.Count(l => l == log);
    /// <summary>
    /// Null while the armature has started no clip.
    /// </summary>
    static string Anim(GameObject go) => go.GetComponent<UnityArmatureComponent>().animation.lastAnimationState?.name;

    static void Eggs() => Scene(() =>
    {
        // The egg prefab has a solid and a trigger circle, a drop prefab, and a clip for each
        // throw direction.
        GameObject egg = Host.Prefab(Obj("Egg", null, default, typeof(Rigidbody2D), typeof(CircleCollider2D)));
        Add<CircleCollider2D>(egg, "isTrigger", true, "radius", 0.3f);
        Add<DanYeCol>(egg, "_preDrop", Host.Prefab(Obj("Drop")));
        Bone(egg, "Fly", 1, 1, "Fly2", 1, 1);
        Add<EggFlyMgr>(Obj("EggFlyMgr"), "_goLeft", Cup("左蛋壳", L, true, egg), "_goRight", Cup("右蛋壳", R, false, egg));
    });

    static GameObject Cup(string name, Vector2 pos, bool left, GameObject egg)
    {
        GameObject go = Obj(name, null, pos, typeof(BoxCollider2D), typeof(UnityEngine.Animation));
        // The cups are tagged EggBottom, and each says whether it is the left one.
        go.tag = "EggBottom";
        Add<BoxCollider2D>(go, "size", new Vector2(2, 1));
        Add<EggBottomCtrl>(go, "IsLeft", left, "_preBone", egg);
        return go;
    }

    [Fact]
    public void EggsThrownInTurnsFillSixCasesThenStamping()
    {
        Eggs();
        for (int i = 0; i < 6; i++)
        {
            // Taps alternate from the left cup; a left throw plays Fly, a right throw Fly2.
            Tap(i % 2 == 0 ? L : R);
            Host.Play(0.3f);
            Assert.Equal(i % 2 == 0 ? "Fly" : "Fly2", Anim(GameObject.Find("Egg(Clone)")));
            Assert.True(PlayUntil(() => GameObject.Find("Drop(Clone)"), 2));
            // A left throw's drop lands at x 3, a right throw's at x -3.
            Assert.Equal(i % 2 == 0 ? 3 : -3, GameObject.Find("Drop(Clone)").transform.position.x);
            Assert.True(PlayUntil(() => !GameObject.Find("Drop(Clone)"), 2.1f));
        }
        // After six cases a seventh tap makes no egg.
        Tap(R);
        Host.Play(0.3f);
        Assert.Null(GameObject.Find("Egg(Clone)"));
        Shows("抠面皮");
    }

    [Fact]
    public void FrozenCupIgnoresTapsOnlyTheSecondHitFillsACaseAndTheTurnPasses()
    {
        Eggs();
        // The right cup's tap is ignored, since the left one goes first.
        Tap(R);
        Host.Play(0.3f);
        Assert.Null(GameObject.Find("Egg(Clone)"));
        Tap(L);
        // A second tap while the egg flies adds no throw sound.
        Tap(L);
        Host.Play(0.3f);
        Assert.Equal(1, Count("甩鸡蛋音效"));
        GameObject egg = GameObject.Find("Egg(Clone)");
        // After the first hit the egg's count is 1 but no drop is made; the drop appears only
        // after the second hit.
        Assert.Equal(1, Host.Get(egg.GetComponent<DanYeCol>(), "_count"));
        Assert.Null(GameObject.Find("Drop(Clone)"));
        Assert.True(PlayUntil(() => GameObject.Find("Drop(Clone)"), 2));
        Host.Play(0.2f);
        // The egg is gone 0.2 s after its drop appears.
        Assert.True(egg == null);
        // The left cup has had its turn, so only the right one throws.
        Tap(L);
        Host.Play(0.3f);
        Assert.Null(GameObject.Find("Egg(Clone)"));
        Tap(R);
        Host.Play(0.3f);
        Assert.NotNull(GameObject.Find("Egg(Clone)"));
    }

    static void Stamp() => Scene(() =>
    {
        GameObject dough = Obj("面皮", null, default, typeof(BoxCollider2D));
        // The dough's box is 10 by 4 around the origin.
        Add<BoxCollider2D>(dough, "size", new Vector2(10, 4));
        // The banned area is at (4, 0); no iron may be placed on it.
        Obj("禁区", null, new Vector3(4, 0, 0), typeof(BoxCollider2D)).tag = "禁区";
        GameObject iron = Host.Prefab(Obj("Iron", null, default, typeof(CircleCollider2D), typeof(ParticleSystem)));
        iron.tag = "LaoYin";
        // The iron's Mask covers every layer.
        Add<LaoYinCtrl>(iron, "Mask", (LayerMask)(-1), "_bone", Bone(Obj("Hint", iron.transform), "upNdown", 1, 0).gameObject,
            "_goShake", Obj("Shake", iron.transform), "_goMianPiYin", Obj("Yin", iron.transform), "_goMianPi", Obj("Sheet", iron.transform));
        Add<LaoMianPiCtrl>(Obj("LaoMianPi"), "objTouch", dough, "prefIron", iron);
    });

    // Press on the iron at p, shake by dx for s seconds, release.
    static void Shake(Vector2 p, float dx, float s)
    {
        // Presses at p, shifts by dx for s seconds, then lets go at p.
        Host.MouseDown(p);
        Host.Frame();
        Host.MouseMove(p + new Vector2(dx, 0));
        Host.Play(s);
        Host.MouseUp(p);
        Host.Frame();
    }

    [Fact]
    public void FiveIronsPlacedAndShakenFreeThenPressing()
    {
        Stamp();
        for (int i = 0; i < 5; i++)
        {
            // The taps fall at x -4, -2.5, -1, 0.5 and 2, on the dough and clear of the banned
            // area.
            Vector2 p = new Vector2(-4 + 1.5f * i, 0);
            Tap(p);
            Assert.Equal(i + 1, Count("盖面皮音效"));
            Host.Play(0.6f);
            Assert.Equal("upNdown", Anim(GameObject.Find("Hint")));
            // A 0.2 shift for 0.3 s frees the iron: Yin is gone, and Sheet 1.6 s later.
            Shake(p, 0.2f, 0.3f);
            Assert.Null(GameObject.Find("Yin"));
            Host.Play(1.6f);
            Assert.Null(GameObject.Find("Sheet"));
        }
        Shows("压面皮");
    }

    [Fact]
    public void NoIronOnTheBannedAreaNorWhileOneWaitsAndTheShakeCountsOnlyInItsBand()
    {
        Stamp();
        Tap(new Vector2(4, 0));
        Assert.Equal(0, Count("盖面皮音效"));
        Tap(Vector2.zero);
        // While the first iron waits, a tap at P places nothing.
        Tap(P);
        Assert.Equal(1, Count("盖面皮音效"));
        GameObject yin = GameObject.Find("Yin");
        // A shift of 0 or of 0.5 does not count, even held for a second; -0.2 for 0.3 s does.
        Shake(Vector2.zero, 0, 1);
        Shake(Vector2.zero, 0.5f, 1);
        Assert.True(yin.activeSelf);
        Shake(Vector2.zero, -0.2f, 0.3f);
        Assert.False(yin.activeSelf);
    }

    static void Press() => Scene(() =>
    {
        Obj("Finger", Obj("Finger_Tips", null, default, typeof(Finger_Tips)).transform);
        // The press is a 2 by 2 trigger at P, tagged ItemCol, with the fall clip and four click
        // clips.
        GameObject press = Host.Prefab(Obj("Press", null, P, typeof(BoxCollider2D)));
        press.tag = "ItemCol";
        Add<BoxCollider2D>(press, "isTrigger", true, "size", new Vector2(2, 2));
        Bone(press, "DoughFall", 0.5f, 1, "Click1", 0.3f, 1, "Click2", 0.3f, 1, "Click3", 0.3f, 1, "Click4", 0.3f, 1);
        Add<YaMianPiMgr>(Obj("YaMianPiMgr"), "_preBottom", press, "_preMianPi",
            Host.Prefab(Obj("MianPi", null, -P, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(YaMianPiCtrl))));
    });

    [Fact]
    public void FiveSheetsDraggedOntoThePressAndTappedFourTimesThenPouring()
    {
        Press();
        for (int i = 0; i < 5; i++)
        {
            GameObject sheet = GameObject.Find("MianPi(Clone)"), press = GameObject.Find("Press(Clone)");
            Assert.NotNull(GameObject.Find("Finger_Tips"));
            // A drag moves the finger tip to P, puts the sheet under the press, hides it, and
            // starts DoughFall.
            Drag(-P, P);
            Assert.Equal((Vector3)P, Tips_Touch.Instance.transform.Find("Finger").position);
            Assert.Equal(press.transform, sheet.transform.parent);
            Assert.Equal(0, sheet.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal("DoughFall", Anim(press));
            for (int n = 1; n <= 4; n++)
            {
                // The first of the four goes from P back to -P and the rest are taps at P; each
                // plays the next click clip.
                Drag(P, n == 1 ? -P : P);
                Assert.Equal("Click" + n, Anim(press));
            }
            Host.Play(1.5f);
            // The press is gone 1.5 s after the fourth click.
            Assert.True(press == null);
        }
        Shows("倒面酱");
    }

    static DaoMianJiangCtrl Pour()
    {
        Scene(() =>
        {
            // The tart target at (0, -1.6) is tagged PreTart, with Fill, Overflow and StaticBefore
            // clips.
            GameObject target = Host.Prefab(Obj("Tart", null, new Vector3(0, -1.6f, 0)));
            target.tag = "PreTart";
            Bone(target, "Fill", 1, 1, "Overflow", 1, 1, "StaticBefore", 0.1f, 1);
            GameObject fail = Obj("Fail"), ladle = Obj("Ladle", null, Ladle, typeof(BoxCollider2D), typeof(ParticleSystem));
            fail.SetActive(false);
            Add<DaoMianJiangCtrl>(ladle, "objTouch", ladle, "MoveLength", 0.5f, "AnimationName", "Rotate",
                "Bone", Bone(Obj("Spoon"), "Rotate", 1, 1, "Rotate2Back", 0.5f, 1), "PreTarget", target,
                "FailBone", Bone(fail, "Step", 0.5f, 1), "Ps", ladle.GetComponent<ParticleSystem>(),
                "TipsCircle", Obj("Circle", null, default, typeof(SpriteRenderer), typeof(UnityEngine.Animation)));
        });
        return GameObject.Find("Ladle").GetComponent<DaoMianJiangCtrl>();
    }

    static void Hold(float s)
    {
        // Presses on the ladle for s seconds, then lets go.
        Host.MouseDown(Ladle);
        Host.Play(s);
        Host.MouseUp(Ladle);
        Host.Frame();
    }

    [Fact]
    public void ThreeGoodPoursReplaceTheTargetThenBaking()
    {
        Pour();
        for (int i = 0; i < 3; i++)
        {
            GameObject target = GameObject.Find("Tart(Clone)");
            // A 2.75 s hold fills the target and turns the spoon back.
            Hold(2.75f);
            Assert.Equal("Fill", Anim(target));
            Assert.Equal("Rotate2Back", Anim(GameObject.Find("Spoon")));
            Host.Play(2.6f);
            // The first two targets are gone 2.6 s later; the third stays until the scene changes.
            Assert.Equal(i < 2, target == null);
        }
        Shows("烤蛋挞");
    }

    [Fact]
    public void AnEarlyReleaseCountsNothingAndAnOverflowResetsTheSameTargetKeepingTheCount()
    {
        DaoMianJiangCtrl ctrl = Pour();
        Hold(2.75f);
        Host.Play(2.6f);
        GameObject target = GameObject.Find("Tart(Clone)"), fail = ctrl.FailBone.gameObject;
        // A 2 s hold is too early: the count stays 1 and the target stays.
        Hold(2);
        Host.Play(3);
        Assert.Equal(1, Host.Get(ctrl, "_count"));
        Assert.True(target != null);
        Host.MouseDown(Ladle);
        // Holding on overflows the target; the fail bone shows, then hides.
        Assert.True(PlayUntil(() => Anim(target) == "Overflow", 3));
        Assert.True(PlayUntil(() => fail.activeSelf, 1.1f));
        Assert.True(PlayUntil(() => !fail.activeSelf, 1.1f));
        Host.MouseUp(Ladle);
        Host.Play(3);
        // After the overflow the same target is back in StaticBefore, and the count is still 1.
        Assert.Equal("StaticBefore", Anim(target));
        Assert.Equal(1, Host.Get(ctrl, "_count"));
        Assert.True(target != null);
        Hold(2.75f);
        Assert.Equal("Fill", Anim(target));
        // A good pour then raises the count to 2 and removes the target.
        Assert.Equal(2, Host.Get(ctrl, "_count"));
        Host.Play(2.6f);
        Assert.True(target == null);
    }
}
