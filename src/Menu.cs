/*
 * Animates the step numbers and labels of the menu screen. They fade in over 1.5 s on enable and
 * vanish in 0.1 s on disable. On CloseMenu each one slides to (-357, 20) while fading out over 1
 * s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private Transform[] _nums;
    [SerializeField]
    private Transform[] _steps;

    [SerializeField]
    private Button _btn;

    void Awake()
    {
        MessageCenter.AddMsgListener("CloseMenu", OnCloseMenu);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("CloseMenu", OnCloseMenu);
    }

    void OnCloseMenu(MessageEntity msgEntity)
    {
        // _nums and _steps are walked with one index, so _steps needs at least as many entries as
        // _nums.
        for (int i = 0; i < _nums.Length; i++)
		{
            // (-357, 20) is also the point Progress moves these items back to when it resets them.
            _nums[i].DOLocalMove(new Vector3(-357,20,0), 1f);
            _steps[i].DOLocalMove(new Vector3(-357, 20, 0), 1f);
            _nums[i].GetComponent<Image>().DOFade(0,1f);
            _steps[i].GetComponent<Image>().DOFade(0,1f);
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < _nums.Length; i++)
        {
            _nums[i].GetComponent<Image>().DOFade(1, 1.5f);
            _steps[i].GetComponent<Image>().DOFade(1, 1.5f);
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < _nums.Length; i++)
        {
            _nums[i].GetComponent<Image>().DOFade(0, 0.1f);
            _steps[i].GetComponent<Image>().DOFade(0, 0.1f);
        }
    }
}
