/*
 * Intro cartoon screen. Start colours the skip button at random, plays "step2" once and queues the
 * greeting voices. Either the skip button or the animation's completion hides this screen, shows
 * the two canvases and asks _createPlayer to create the role. Only skip also stops the queued
 * voices.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class UICartoonMgr : MonoBehaviour {

    [SerializeField]
    private GameObject _tgCanvas;
    [SerializeField]
    private GameObject _xyCanvas;
    [SerializeField]
    private CreatePlayer _createPlayer;

    [SerializeField]
    private Button _btnSkip;
    [SerializeField]
    private Color[] _colors;

    private UnityArmatureComponent _bone;

    void Start () 
	{
        // The int overload of Random.Range excludes the maximum, so the index runs from 0 to
        // _colors.Length - 1. An empty array makes the lookup fail.
        int index = UnityEngine.Random.Range(0, _colors.Length);
        _btnSkip.gameObject.GetComponent<Image>().color = _colors[index];
        _btnSkip.onClick.AddListener(OnBtnSkipClick);

        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.animation.Play("step2",1);
        _bone.AddDBEventListener(EventObject.COMPLETE, OnAnimComplete);

        VoiceManager.Instance.PlayVoices("入口_大家好", "入口1", "入口2", "入口3");
    }


    void OnBtnSkipClick()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        // Natural completion does not call this, so the voices keep playing after the animation
        // ends.
        VoiceManager.Instance.StopDelayCallVoices();
        _btnSkip.gameObject.SetActive(false);
        
        gameObject.SetActive(false);
        _tgCanvas.SetActive(true);
        _xyCanvas.SetActive(true);
        _createPlayer.CreateRole();
    }
    void OnAnimComplete(string type, EventObject eventObject)
    {
        _btnSkip.gameObject.SetActive(false);
        gameObject.SetActive(false);
        _tgCanvas.SetActive(true);
        _xyCanvas.SetActive(true);
        _createPlayer.CreateRole();
    }
}
