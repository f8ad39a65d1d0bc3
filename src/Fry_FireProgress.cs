using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Heat level for frying, kept in the range 0 to maxFireSize and shown as that many lit icons.
/// </summary>
public class Fry_FireProgress : Singleton<Fry_FireProgress> {

    public Image[] imgs;
    private int fireSize;
    public int maxFireSize=5;
    public int startFireSize=3;

	// Use this for initialization
	void Start () 
    {
        fireSize = startFireSize;
        ShowFireSize();
        
	}

    // Update is called once per frame
    void Update()
    {

    }

    public int GetFireSize()
    {
        return fireSize;
    }

    public void AddFire()
    {
        Debug.Log("加火减火音效");
        Singleton<AudioManager>.Instance.PlayEffect("加火减火");

        // The sound plays even when the change is refused. Heat only changes while Fry_Progress
        // reports waiting.
        // At the cap the size stays and nothing is sent, so the flame keeps to the icons.
        if (!Singleton<Fry_Progress>.Instance.IsWait() || fireSize >= maxFireSize)
            return;

        fireSize++;
        fireSize = fireSize > maxFireSize ? maxFireSize : fireSize;

        ShowFireSize();
        Singleton<Fry_Progress>.Instance.FireSize(fireSize);

        MessageCenter.DispatchMessage("ADD_FIRE");
    }
    public void ReduceFire()
    {
        Debug.Log("加火减火音效");
        Singleton<AudioManager>.Instance.PlayEffect("加火减火");

        if (!Singleton<Fry_Progress>.Instance.IsWait() || fireSize <= 0)
            return;
        fireSize--;

        fireSize = fireSize <= 0 ? 0 : fireSize;
        ShowFireSize();
        Singleton<Fry_Progress>.Instance.FireSize(fireSize);
        MessageCenter.DispatchMessage("REDUCE_FIRE");
    }

    private void ShowFireSize()
    {
        // imgs needs at least maxFireSize entries.
        for (int i = 0; i < maxFireSize; ++i)
        {
            if (i < fireSize)
                imgs[i].gameObject.SetActive(true);
            else
                imgs[i].gameObject.SetActive(false);
        }
    }
}
