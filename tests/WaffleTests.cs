/*
 * Builds the waffle blender scene and the batter-and-iron scene from small prefabs, then checks
 * through Host the order of armature animations, sound logs, the progress overlay and scene loads.
 * Scene adds a ProgressCanvasMgr whose All stays off until it is shown. Tool makes one draggable
 * FoodMake_Item prefab: an ingredient that is destroyed and sends Next_Item, or a tool that sends
 * Play_Bone_Anim. Blender and Batter hand those prefabs to JiaoBan and MakeWaffle, and Use drags
 * whichever item is live onto its Hit box.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs 14 and 15: the blender (华夫饼搅拌), then the batter and the waffle iron (华夫饼刷牛油).
public class WaffleTests : World
{
    static Button Btn(string name, GameObject parent) => Obj(name, parent.transform, default, typeof(Button)).GetComponent<Button>();

    static void Scene()
    {
        MainCamera();
        GameObject go = Obj("ProgressCanvas"), all = Obj("All", go.transform), steps = Obj("Steps", all.transform);
        all.SetActive(false);
        // All five items are the same Steps object, so any dish index shows it.
        Add<ProgressCanvasMgr>(go, "_goAll", all, "_btnSkip", Btn("Skip", go), "_items", new[] { steps, steps, steps, steps, steps });
    }

    // A prefab: the tool (its armature inside) and where it is dropped.
    static GameObject Tool(bool ingredient, params object[] anims)
    {
        // The tool starts at x -4 and its Hit box sits at (2, -2), so Use drags it across onto the
        // hit.
        GameObject root = Host.Prefab(Obj("Step")), tool = Obj("Tool", root.transform, new Vector3(-4, 0, 0), typeof(BoxCollider2D));
        Bone(Obj("Bone", tool.transform), anims);
        Add<FoodMake_Item>(tool, "objTouch", tool, "objHit", Obj("Hit", root.transform, new Vector3(2, -2, 0), typeof(BoxCollider2D)),
            "BoneAnim", "Use", "TargetBoneAnim", "Add", "DelayTime", 1f, "IsDestroy", ingredient,
            "StartMessage", ingredient ? "" : "Play_Bone_Anim", "DoneMessage", ingredient ? "Next_Item" : "");
        return root;
    }

    static void Blender(int items)
    {
        Scene();
        GameObject go = Obj("JiaoBan");
        Bone(Obj("Bone", go.transform), "Close", 0.5f, 1, "Blend", 2f, 1);
        // ConvertAll over an items-long array only sets the count; each entry is a fresh
        // ingredient tool.
        Add<JiaoBan>(go, "_goPres", System.Array.ConvertAll(new int[items], i => Tool(true, "Use", 0.5f, 1)));
    }

    static GameObject Iron(bool on)
    {
        GameObject canvas = Obj("Canvas");
        Add<BakeWaffle>(canvas, "_btnStart", Btn("Start", canvas), "_goMiaoZhen", Obj("MiaoZhen", canvas.transform));
        // The iron canvas starts off in the batter scene and is found active after the pours and
        // the overlay.
        canvas.SetActive(on);
        return canvas;
    }

    static void Batter()
    {
        Scene();
        Obj("Finger", Obj("Finger_Tips", null, default, typeof(Finger_Tips)).transform);
        Add<MakeWaffle>(Obj("MakeWaffle"), "_bowlBone", Bone(Obj("Bowl", Obj("Table").transform), "Add", 1f, 1),
            "_targetBone", Bone(Obj("Iron"), "Pour", 1f, 1, "Close", 0.5f, 1),
            "_trans", Obj("PourPoint", null, new Vector3(3, 2, 0)).transform,
            "_goStep", Tool(false, "Use", 0.5f, 1, "Pour1", 1f, 1), "_canvas", Iron(false));
    }

    // Drags the live tool onto its target.
    static FoodMake_Item Use()
    {
        FoodMake_Item t = Object.FindObjectOfType<FoodMake_Item>();
        Drag(t.transform.position, t.objHit.transform.position);
        return t;
    }

    static void Pour()
    {
        FoodMake_Item t = Use();
        // Waits up to 5 s for the dragged item to be destroyed.
        Assert.True(PlayUntil(() => t == null, 5));
    }

    static AnimationState Last(string name) => GameObject.Find(name).GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationState;
    /// <summary>
    /// Reads AudioManager's private _effects to see whether the 蒸东西声音 source is playing.
    /// </summary>
    static bool Steam => ((Dictionary<string, AudioSource>)Host.Get(Singleton<AudioManager>.Instance, "_effects"))["蒸东西声音"].isPlaying;
    /// <summary>
    /// GetChild reaches All even while it is inactive, where Find could not.
    /// </summary>
    static bool Overlay => GameObject.Find("ProgressCanvas").transform.GetChild(0).gameObject.activeSelf;
    static int Count(string log) => Debug.Logs.FindAll(l => l.Contains(log)).Count;

    [Fact]
    public void AddingTheIngredientsClosesTheLidBlendsAndLoadsTheBatterScene()
    {
        Host.Build(() => Blender(3));
        Host.Frame();
        for (int i = 0; i < 3; i++)
        {
            Use();
            Host.Play(1.1f);
        }
        // After three drops, each followed by 1.1 s, the lid closes; Blend follows 0.5 s later
        // with one start sound, the stop sound comes after the 2 s blend, and 华夫饼刷牛油 loads 6.1 s
        // after that.
        Assert.Equal("Close", Last("JiaoBan").name);
        Host.Play(0.5f);
        Assert.Equal("Blend", Last("JiaoBan").name);
        Assert.Equal(1, Count("搅拌器工作音效"));
        Host.Play(2.1f);
        Assert.Equal(1, Count("停止搅拌器工作音效"));
        Host.Play(6.1f);
        Assert.Equal("华夫饼刷牛油", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThreePoursFillTheIronThenTheDialTurnsOnceAndPlatingIsLoaded()
    {
        Host.Build(Batter);
        Host.Frame();
        for (int i = 0; i < 3; i++)
            Pour();
        Host.Play(1.1f);
        // Close plays 1.1 s after the third pour; the overlay is up 3 s later, the iron canvas is
        // shown and the bowl gone a second after that, and the overlay is off 2 s later.
        Assert.Equal("Close", Last("Iron").name);
        Host.Play(3);
        Assert.True(Overlay);
        Host.Play(1);
        Assert.NotNull(GameObject.Find("Canvas"));
        Assert.Null(GameObject.Find("Bowl"));
        Host.Play(2);
        Assert.False(Overlay);
        Assert.NotNull(GameObject.Find("MakeWaffle"));

        Host.Click(GameObject.Find("Start"));
        Host.Frames(180);
        // The dial turns one degree a frame: 180 frames give 180°, and the steam sound is on at
        // frame 359 and off at frame 360.
        Assert.Equal(180, GameObject.Find("MiaoZhen").transform.eulerAngles.z, 1);
        Host.Frames(179);
        Assert.True(Steam);
        Host.Frame();
        Assert.False(Steam);
        Host.Play(6.1f);
        Assert.Equal("摆盘", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheSteamSoundStartsOnceHoweverOftenTheButtonIsPressed()
    {
        Host.Build(() => Iron(true));
        Host.Frame();
        // Three presses 100 frames apart each log the switch sound, but steam starts once and
        // stops 360 frames after the first press (300 + 60).
        for (int i = 0; i < 3; i++)
        {
            Host.Click(GameObject.Find("Start"));
            Host.Frames(100);
        }
        Assert.Equal(3, Count("点击开关音效"));
        Assert.Equal(1, Count("考华夫饼音效"));
        Assert.True(Steam);
        Host.Frames(60);
        Assert.False(Steam);
        Assert.Equal(1, Count("烤华夫饼完成"));
    }
}
