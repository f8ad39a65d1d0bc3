/*
 * Picks one of five backgrounds at random on start and on each SetBg call. It then gives every
 * child the matching icon sprite at 40% opacity, keeping the child's own color.
 */
using UnityEngine;

public class Do_BG : MonoBehaviour
{
    private SpriteRenderer bg;
    public Sprite[] do_bg;

    void Start()
    {
        bg = GetComponent<SpriteRenderer>();
        SetBg();
    }
    public void SetBg()
    {
        // Ids 0 to 4 pick the background, and each pairs with the icon five slots later: id 2 uses
        // do_bg[7]. do_bg therefore needs at least ten entries.
        int id = Random.Range(0, 5);
        bg.sprite = do_bg[id];
        switch (id)
        {
            case 0:
                SetIcon(5);
                break;
            case 1:
                SetIcon(6);
                break;
            case 2:
                SetIcon(7);
                break;
            case 3:
                SetIcon(8);
                break;
            case 4:
                SetIcon(9);
                break;
        }
    }
    public void SetIcon(int j)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SpriteRenderer sprite = transform.GetChild(i).GetComponent<SpriteRenderer>();
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.4f);
            sprite.sprite = do_bg[j];
        }
    }
    public void DelBg()
    {

    }
    void Update()
    {
    }
}
