/*
 * Plays the end sequence as a chain: the title fades in and shakes, the shake's completion starts
 * the left Animation and armature, the left armature's completion starts the right side, and the
 * right side's completion marks the sequence done. Update then waits for VoiceManager to report
 * its voices finished before loading the entry scene and destroying this object a second later.
 * The skip button does the same at once and stops pending voices. SetColor and SetBtnColor tint
 * the listed images and the skip button.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;


public class Game_Animations : MonoBehaviour
{
    public UnityEngine.Animation animationLeft;
    public UnityEngine.Animation animationRight;
    [SerializeField] private Button _btnSkip;
    [SerializeField] private Text _txtTitle;
    //DB骨骼动画
    private UnityArmatureComponent _leftBone;
    private UnityArmatureComponent _rightBone;
    //是否播放完成
    private bool _isAnimFinish; 
    public Image[] imgs;

    // Use this for initialization
    void Start () {
        _btnSkip.onClick.AddListener(OnBtnSkipClick);
        _leftBone = animationLeft.gameObject.GetComponent<UnityArmatureComponent>();
        _rightBone = animationRight.gameObject.GetComponent<UnityArmatureComponent>();
        _txtTitle.gameObject.SetActive(true);
        _txtTitle.DOFade(1, 0.5f);
        // Shakes for 0.8 seconds with strength 1, vibrato 10, randomness 90 and snapping on;
        // completion starts the left side.
        _txtTitle.transform.DOShakeScale(0.8f, 1, 10, 90, true).onComplete = OnDoTextComplete;
        _leftBone.AddDBEventListener(EventObject.COMPLETE, OnLeftBoneAnimComplete);
        _rightBone.AddDBEventListener(EventObject.COMPLETE, OnRightBoneAnimComplete);
        _isAnimFinish = false;
    }

    private void OnDoTextComplete()
    {
        animationLeft.gameObject.SetActive(true);
        animationLeft.Play();
        // The clip is looked up as Step, then Step1; if neither exists the left armature is not
        // played from here.
        if (_leftBone.animation.animationNames.Contains("Step"))
        {
            _leftBone.animation.Play("Step", 1);
        }
        else if (_leftBone.animation.animationNames.Contains("Step1"))
        {
            _leftBone.animation.Play("Step1", 1);
        }  
    }

    void Update()
    {
        if (_isAnimFinish && VoiceManager.Instance.IsFinishEffect)
        {
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
            // Clearing the flag keeps Update from loading the scene again every frame during the
            // one-second delay before destruction.
            VoiceManager.Instance.IsFinishEffect = false;
            Destroy(gameObject,1);
        }
    }

    private void OnLeftBoneAnimComplete(string type, EventObject eventObject)
    {
        animationRight.gameObject.SetActive(true);
        animationRight.Play();
        // Play times -1 lets DragonBones use the clip's own default play count.
        _leftBone.animation.Play(_leftBone.animation.lastAnimationState.name, -1);
        if (_rightBone.animation.animationNames.Contains("Step"))
        {
            _rightBone.animation.Play("Step", 1);
        }
        else if (_rightBone.animation.animationNames.Contains("newAnimation"))
        {
            _rightBone.animation.Play("newAnimation", 1);
        }  
    }

    private void OnRightBoneAnimComplete(string type, EventObject eventObject)
    {
        _isAnimFinish = true;
        _rightBone.animation.Play(_rightBone.animation.lastAnimationState.name,-1);
    }

    private void OnBtnSkipClick()
    {
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
        VoiceManager.Instance.StopDelayCallVoices();
        Destroy(gameObject,1);
    }

    public void SetColor(Color color)
    {
        foreach (Image img in imgs)
        {
            img.color = color;
        }
    }

    public void SetBtnColor(Color color)
    {
        _btnSkip.gameObject.GetComponent<Image>().color = color;
    }
}
