/*
 * Builds the end-of-game animation when PLAY_GAMEOVER_ANIM arrives, listening between Awake and
 * OnDestroy. The current dish picks one of five prefabs and three voice lines, and the instance is
 * parented here and given a random image color and button color through Game_Animations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameEnd : MonoBehaviour
{
    public GameObject[] prefAnimations;
    public Color[] colors;
    public Color[] BtnColors;

    private GameObject _obj;

    void Awake()
    {
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", OnPlayGameOverAnim);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PLAY_GAMEOVER_ANIM", OnPlayGameOverAnim);
    }

    //点击完成按钮
    private void OnPlayGameOverAnim(MessageEntity me)
    {
        // prefAnimations must hold the five prefabs in this dish order, index 0 to 4.
        switch (SingletonNormal<GameData>.Instance.CurDish)
        {
            case Dish.三明治:
                _obj = Instantiate(prefAnimations[0]);
                VoiceManager.Instance.PlayVoices(new[] { "三明治1", "三明治2", "三明治3" });
                break;
            case Dish.油条:
                _obj = Instantiate(prefAnimations[1]);
                VoiceManager.Instance.PlayVoices(new[] { "油条1", "油条2", "油条3" });
                break;
            case Dish.马卡龙:
                _obj = Instantiate(prefAnimations[2]);
                VoiceManager.Instance.PlayVoices(new[] { "马卡龙1", "马卡龙2", "马卡龙3" });
                break;
            case Dish.华夫饼:
                _obj = Instantiate(prefAnimations[3]);
                VoiceManager.Instance.PlayVoices(new[] { "华夫饼1", "华夫饼2", "华夫饼3" });
                break;
            case Dish.蛋挞:
                _obj = Instantiate(prefAnimations[4]);
                VoiceManager.Instance.PlayVoices(new[] { "蛋挞1", "蛋挞2", "蛋挞3" });
                break;
        }
        // worldPositionStays false keeps the prefab's local position, rotation and scale under
        // this transform.
        _obj.transform.SetParent(transform,false);
        // Integer Random.Range excludes its upper bound, so 3 colors give 0, 1 or 2; an empty
        // array gives 0, which the length checks below keep from being used.
        int randomIndex = Random.Range(0,colors.Length);
        int randomIndexBtn = Random.Range(0, BtnColors.Length);
        if (colors.Length != 0)
        {
            _obj.GetComponent<Game_Animations>().SetColor(colors[randomIndex]);
        }
        if (BtnColors.Length != 0)
        {
            _obj.GetComponent<Game_Animations>().SetBtnColor(BtnColors[randomIndexBtn]);
        }
    }
    
}
