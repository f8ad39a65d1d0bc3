// The entrance scene (游戏入口) as its scene file holds it: camera, door, walls, canvases, cartoon, children, clouds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class EntranceScene
{
    /// <summary>
    /// Program compares the loaded scene's name with this, both to build the scene and to see that
    /// it has been left.
    /// </summary>
    public const string Name = "游戏入口";

    public static void Build()
    {
        // The camera is tagged MainCamera at z = -10, which Camera.main needs in order to find it.
        MainCamera();
        // Bone reads its arguments in threes (name, length, play times), so the door gets one
        // OpenClose animation of 1 second, played once.
        Bone(Obj("门", null, new Vector3(2.2f, -2.8f, 0)), "OpenClose", 1f, 1);
        // Two trigger walls at x = -14 and 14, 1 wide and 30 tall. Add reuses the BoxCollider2D
        // that Obj attached rather than adding another.
        foreach (float x in new[] { -14f, 14f })
        {
            GameObject wall = Obj("Wall", null, new Vector3(x, 0, 0), typeof(BoxCollider2D));
            wall.tag = "Wall";
            Add<BoxCollider2D>(wall, "isTrigger", true, "size", new Vector2(1, 30));
        }

        // The spawn points at x = ±10, y = -4.8 are named, and Children() finds spawned children
        // under them by those names.
        CreatePlayer createPlayer = Add<CreatePlayer>(Obj("CreatePlayer"),
            "_players", new[] { Child("小狗"), Child("兔子") },
            "_leftPoint", Obj("LeftPoint", null, new Vector3(-10, -4.8f, 0)).transform,
            "_rightPoint", Obj("RightPoint", null, new Vector3(10, -4.8f, 0)).transform);

        // All three canvases start inactive, and the managers below receive them as fields.
        GameObject tg = Obj("探索画布"), xy = Obj("闯关画布"), cartoon = Obj("卡通画布");
        tg.SetActive(false);
        xy.SetActive(false);
        cartoon.SetActive(false);
        // The cartoon armature has one 20-second step2 animation, played once.
        Bone(Obj("Cartoon", cartoon.transform), "step2", 20f, 1);
        // Program finds this object by the name Skip and clicks its Button.
        GameObject skip = Obj("Skip", cartoon.transform, default, typeof(Image), typeof(Button));
        Add<UICartoonMgr>(cartoon, "_tgCanvas", tg, "_xyCanvas", xy, "_createPlayer", createPlayer,
            "_btnSkip", skip.GetComponent<Button>(), "_colors", new[] { Color.red, Color.green });
        Add<EntranceMgr>(Obj("EntranceMgr"), "_tgCanvas", tg, "_xyCanvas", xy, "_cartoonCanvas", cartoon,
            "_createPlayer", createPlayer);

        GameObject parent = Obj("Clouds", null, new Vector3(0, 1, 0));
        Add<CreateCloud>(Obj("CreateCloud"), "_clouds", new[] { Cloud(), Cloud() }, "_cloudParent", parent.transform);
    }

    // The children walking now: they are made under the left and right points.
    public static EntrancePlayeCtrl[] Children()
    {
        // Only active controllers count, since GetComponentsInChildren skips inactive objects by
        // default.
        List<EntrancePlayeCtrl> children = new List<EntrancePlayeCtrl>();
        foreach (string point in new[] { "LeftPoint", "RightPoint" })
            children.AddRange(GameObject.Find(point).GetComponentsInChildren<EntrancePlayeCtrl>());
        return children.ToArray();
    }

    // A child prefab: walks, is tapped on its touch area, walks in at the door.
    static GameObject Child(string roleName)
    {
        GameObject go = Host.Prefab(Obj(roleName, null, default, typeof(BoxCollider2D)));
        go.layer = 2; // its wall trigger is not tapped
        Add<BoxCollider2D>(go, "isTrigger", true);
        // The touch area sits one unit above the child, scaled 2 by 3, and Program taps at its
        // position.
        GameObject touch = Obj("Touch", go.transform, new Vector3(0, 1, 0), typeof(PolygonCollider2D));
        touch.transform.localScale = new Vector3(2, 3, 1);
        // Walk has play times 0, so it loops forever, while WalkBack runs 1.5 seconds once.
        Add<EntrancePlayeCtrl>(go, "objTouch", touch, "RoleName", roleName,
            "WalkAnim", Bone(Obj("Walk", go.transform), "Walk", 1f, 0),
            "WalkBack", Bone(Obj("WalkBack", go.transform), "Walk", 1.5f, 1));
        return go;
    }

    static GameObject Cloud()
    {
        GameObject go = Host.Prefab(Obj("Cloud", null, default, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(CloudMove)));
        Add<BoxCollider2D>(go, "isTrigger", true);
        return go;
    }
}
