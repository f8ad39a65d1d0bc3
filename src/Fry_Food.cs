/*
 * Fades the food meshes in as frying goes on. Both start fully transparent, then each frame their
 * alpha is set to Fry_Progress.GetProgress(), so a progress of 0.5 gives half opacity. The second
 * renderer is optional.
 */
using UnityEngine;
using DragonBones;

public class Fry_Food : MonoBehaviour
{
    public UnityArmatureComponent bone;
    public MeshRenderer mr;
    public MeshRenderer mr2;

    private void Start()
    {
        mr.material.color = new Color(1, 1, 1, 0);

        if (mr2 != null)
            mr2.material.color = new Color(1, 1, 1, 0);
    }

    private void Update()
    {
        Color c1 = mr.material.color;
        c1.a = Singleton<Fry_Progress>.Instance.GetProgress();
        mr.material.color = c1;

        if (mr2 != null)
        {
            Color c2 = mr2.material.color;
            c2.a = Singleton<Fry_Progress>.Instance.GetProgress();
            mr2.material.color = c2;
        }
    }
}
