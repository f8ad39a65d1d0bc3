// The host's part of building a scene: what the editor's scene file would hold, made in code.
using System;
using DragonBones;
using UnityEngine;

public static class SceneKit
{
    // A GameObject under parent at a local position, with components.
    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default, params Type[] comps)
    {
        GameObject go = new GameObject(name, comps);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    // A component set as the inspector would: field name, value, field name, value ...
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Host.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    // An armature with its animations: name, length, play times ...
    public static UnityArmatureComponent Bone(GameObject go, params object[] anims)
    {
        UnityArmatureComponent bone = Add<UnityArmatureComponent>(go);
        for (int i = 0; i < anims.Length; i += 3)
            bone.AddAnimation((string)anims[i], Convert.ToSingle(anims[i + 1]), (int)anims[i + 2]);
        return bone;
    }

    public static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        go.tag = "MainCamera";
        return go.GetComponent<Camera>();
    }

    public static void Tap(Vector2 pos)
    {
        Host.MouseDown(pos);
        Host.Frame();
        Host.MouseUp(pos);
        Host.Frame();
    }

    // Press at from, move in steps to to (one frame a step), release there.
    public static void Drag(Vector2 from, Vector2 to, int steps = 10)
    {
        Host.MouseDown(from);
        Host.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Host.MouseMove(Vector3.Lerp(from, to, (float)i / steps));
            Host.Frame();
        }
        Host.MouseUp(to);
        Host.Frame();
    }

    // Frames until the condition holds, at most seconds long; true when it held.
    public static bool PlayUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (done())
                return true;
            Host.Frame();
        }
        return done();
    }
}
