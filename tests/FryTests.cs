/*
 * Builds a frying scene by hand: a pan with its manager and armature, three sticks, the flame
 * particles, five heat icons, the food renderer, an oil bottle, a three-phase Fry_Progress and the
 * steps overlay. Open builds it and can dispatch "Start" through MessageCenter. The tests then
 * tap, drag and call AddFire and ReduceFire on the Fry_FireProgress instance. Shows checks that
 * the lit icons, the flame radius and the waiting flag agree. Through it the tests pin the heat
 * rules: heat stays between 0 and 5, and a wait ends only when heat reaches the current phase's
 * fireSize.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using Armature = DragonBones.UnityArmatureComponent;

// Frying (炸油条), its heat rules and the oil bottle.
public class FryTests : World
{
    /// <summary>
    /// A single shared sprite, so Assert.Same can prove that the first phase's sprite was put on
    /// the bubbles.
    /// </summary>
    static readonly Sprite Cooked = new Sprite();

    // The pan, three sticks, the flame, the heat icons, the cooked look, three phases (the first pours oil), the steps overlay.
    static void Scene()
    {
        MainCamera();
        GameObject pan = Obj("Pan", null, new Vector3(0, 2, 0), typeof(BoxCollider2D));
        Add<FryDoughSticksMgr>(pan, "_bone", Bone(pan, "Fry", 1f, 0));
        for (int i = 0; i < 3; i++)
        {
            // The sticks sit at x = -4, 0 and 4 below the pan. Each has its own target point P0 to
            // P2, at -1, 0 and 1 relative to the pan.
            GameObject s = Obj("Stick" + i, null, new Vector3(4 * i - 4, -3, 0), typeof(BoxCollider2D));
            Bone(s, "StepAll", 2f, 1);
            Add<FryDoughSticks>(s, "objTouch", s, "_traPos", Obj("P" + i, pan.transform, new Vector3(i - 1, 0, 0)).transform);
        }
        // The starting shape radius of 1.5 equals three steps of 0.5, matching the first phase's
        // fireSize of 3.
        Add<Fry_OpenFire>(Add<ParticleSystem>(Obj("Fire"), "m_ShapeRadius", 1.5f).gameObject);
        Add<Fry_FireProgress>(Obj("Heat"), "imgs", Enumerable.Range(0, 5).Select(i => Add<Image>(Obj("I" + i))).ToArray());
        GameObject food = Obj("Food", null, default, typeof(MeshRenderer));
        Add<Fry_Food>(food, "mr", food.GetComponent<MeshRenderer>());

        // The oil object goes through Host.Prefab and serves as the first phase's prefSoy. pullPos
        // (1, 3) is where the bottle ends after a drag onto the pan, and DelayTime 2 is how long
        // it then stays.
        GameObject oil = Host.Prefab(Obj("Oil", null, new Vector3(6, 0, 0), typeof(BoxCollider2D), typeof(Animation), typeof(ParticleSystem)));
        Add<FoodMake_SoyBottle>(oil, "objTouch", oil, "objHit", pan, "StartMessage", "倒油", "DoneMessage", "倒完", "BoneAnim", "Pour",
            "DelayTime", 2f, "pullPos", new Vector2(1, 3), "animationSoyBottle", oil.GetComponent<Animation>(), "psEffect", oil.GetComponent<ParticleSystem>());
        GameObject bubbles = Obj("Bubbles", null, default, typeof(SpriteRenderer));
        bubbles.SetActive(false);
        // The first phase waits at heat 3 up to progress 0.4. The second asks for heat 1 up to 0.7
        // with "小火", and the third for heat 2 up to 1 with "中火".
        Add<Fry_Progress>(Obj("Progress"), "phaseData", new[] {
            new FryPhaseData { obj = bubbles, prefSoy = oil, sprite = Cooked, fireSize = 3, progress = .4f },
            new FryPhaseData { fireSize = 1, progress = .7f, Message = "小火" },
            new FryPhaseData { fireSize = 2, progress = 1, Message = "中火" } });
        Add<ProgressCanvasMgr>(Obj("Steps"), "_goAll", Obj("All"), "_btnSkip", Add<Button>(Obj("Skip")), "_items", new[] { Obj("Item") });
    }

    static Fry_Progress Progress => Fry_Progress.Instance;
    static Fry_FireProgress Heat => Fry_FireProgress.Instance;
    static ParticleSystem Flame => GameObject.Find("Fire").GetComponent<ParticleSystem>();
    /// <summary>
    /// Counts the active heat icons, which is the heat the player sees.
    /// </summary>
    static int Lit => Heat.imgs.Count(i => i.gameObject.activeSelf);
    static Vector2 Stick(int i) => GameObject.Find("Stick" + i).transform.position;

    static void Open(bool start)
    {
        Host.Build(Scene);
        Host.Frame();
        // Open(true) starts the frying by message without tapping the sticks; Open(false) leaves
        // the start to the sticks.
        if (start)
            MessageCenter.DispatchMessage("Start");
        Host.Frame();
    }

    // The heat icons and the flame radius agree (0.5 a step).
    static void Shows(int size, bool wait)
    {
        Assert.Equal(size, Lit);
        Assert.Equal(size * .5f, Flame.shape.radius);
        Assert.Equal(wait, Progress.IsWait());
    }

    [Fact]
    public void ThreeSticksTappedIntoThePanFryThroughThePhasesToPlating()
    {
        Open(false);
        // A second tap on the same stick counts nothing, so after two sticks and 1.5 seconds the
        // flame is still off. Only the third stick lights it and starts the pan's "Fry" animation.
        Tap(Stick(0));
        Tap(Stick(0));
        Tap(Stick(1));
        Host.Play(1.5f);
        Assert.False(Flame.isPlaying);
        Tap(Stick(2));
        Host.Play(1.1f);
        Assert.True(Flame.isPlaying);
        Assert.Equal("Fry", GameObject.Find("Pan").GetComponent<Armature>().animation.lastAnimationState.name);
        Assert.Equal(GameObject.Find("P2").transform.position, (Vector3)Stick(2));
        Assert.NotNull(Object.FindObjectOfType<FoodMake_SoyBottle>());

        // The first phase runs to 0.4 and waits. Food alpha follows the progress, and the stick's
        // two-second StepAll stands at 0.8, which is 0.4 of its length.
        Assert.True(PlayUntil(Progress.IsWait, 5));
        Assert.Equal(.4f, Progress.GetProgress(), 3);
        Material look = GameObject.Find("Food").GetComponent<MeshRenderer>().material;
        Assert.Equal(.4f, look.color.a, 3);
        Assert.True(Logged("小火"));
        Assert.Same(Cooked, GameObject.Find("Bubbles").GetComponent<SpriteRenderer>().sprite);
        var stick = GameObject.Find("Stick0").GetComponent<Armature>().animation.lastAnimationState;
        Assert.Equal("StepAll", stick.name);
        Assert.Equal(.8f, stick.currentTime, 1);
        // Two reductions take heat from 3 to 1, the second phase's size, ending the wait. At 0.7
        // it waits again, and one AddFire reaches 2, so the last phase runs to 1, the flame stops
        // and the food is fully opaque.
        Heat.ReduceFire();
        Heat.ReduceFire();
        Assert.True(PlayUntil(Progress.IsWait, 5));
        Heat.AddFire();
        Assert.True(PlayUntil(() => !Flame.isPlaying, 5));
        Assert.Equal(1f, look.color.a, 3);
        // With every phase done, heat is refused: the icons stay at 2 while the scene moves to
        // "摆盘".
        Heat.AddFire();
        Assert.Equal(2, Lit);
        Assert.True(PlayUntil(() => SceneManager.GetActiveScene().name == "摆盘", 7));
    }

    [Fact]
    public void TheOilBottlePoursOnThePanAndGoesAfterItsDelay()
    {
        List<string> got = new List<string>();
        // The "倒油" message must carry the key "Pour", and "倒完" must arrive as a null message to be
        // recorded as "done".
        MessageCenter.AddMsgListener("倒油", m => got.Add(m.Key));
        MessageCenter.AddMsgListener("倒完", m => got.Add(m == null ? "done" : "?"));
        Open(true);
        FoodMake_SoyBottle oil = Object.FindObjectOfType<FoodMake_SoyBottle>();
        // Dragging the bottle onto the pan moves it to pullPos and starts both its animation and
        // its particles.
        Drag(oil.transform.position, new Vector2(0, 2));
        Assert.Equal(new Vector3(1, 3, 0), oil.transform.position);
        Assert.True(oil.animationSoyBottle.isPlaying && oil.psEffect.isPlaying);
        Assert.Equal(new[] { "Pour" }, got);
        var sounds = (Dictionary<string, AudioSource>)Host.Get(AudioManager.Instance, "_effects");
        // The "加粉末" sound has no entry in the effects dictionary right after the drop, and it is
        // playing 0.6 seconds later.
        Assert.False(sounds.ContainsKey("加粉末"));
        Host.Play(.6f);
        Assert.True(sounds["加粉末"].isPlaying);
        // At 1.9 seconds the bottle still exists. By 2.1 seconds its delay of 2 has passed, the
        // done message has fired and the bottle is destroyed.
        Host.Play(1.3f);
        Assert.True(oil != null);
        Host.Play(.2f);
        Assert.Equal(new[] { "Pour", "done" }, got);
        Assert.True(oil == null);
    }

    [Fact]
    public void HeatIsRefusedWhileNotWaitingAndStartIsTakenOnce()
    {
        Open(false);
        // Before Start, AddFire is ignored. The first Start begins the first phase at heat 3, and
        // AddFire is ignored again while that phase is not waiting.
        Heat.AddFire();
        MessageCenter.DispatchMessage("Start");
        Host.Frame();
        Heat.AddFire();
        Shows(3, false);
        Assert.True(PlayUntil(Progress.IsWait, 5));
        // A second Start changes nothing: the phase stays waiting at heat 3.
        MessageCenter.DispatchMessage("Start");
        Shows(3, true);
    }

    [Fact]
    public void HeatStaysWithinZeroAndMaxAndOnlyThePhaseFireEndsTheWait()
    {
        Open(true);
        Assert.True(PlayUntil(Progress.IsWait, 5));
        // From 3, three AddFire calls stop at five icons. While heat is off the phase size, a
        // further second of play leaves progress at 0.4.
        for (int i = 0; i < 3; i++)
            Heat.AddFire();
        Shows(5, true);
        Host.Play(1);
        Assert.Equal(.4f, Progress.GetProgress(), 3);
        // Going from 5 down to 2 keeps the wait. The fourth ReduceFire reaches 1, the second
        // phase's size, and the wait ends.
        for (int i = 0; i < 3; i++)
            Heat.ReduceFire();
        Shows(2, true);
        Heat.ReduceFire();
        Shows(1, false);
        Assert.True(PlayUntil(Progress.IsWait, 5));
        // At the 0.7 wait, heat goes from 1 to 0, and the second ReduceFire is ignored. Climbing
        // back to 2 ends the wait.
        for (int i = 0; i < 2; i++)
            Heat.ReduceFire();
        Shows(0, true);
        Heat.AddFire();
        Heat.AddFire();
        Shows(2, false);
    }
}
