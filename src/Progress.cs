/*
 * Reveals a dish's steps one at a time. Each enable shows the entry at Index: the number fades in
 * and moves to its slot, then the label does the same. Both get a punch-scale bounce, and Index
 * advances when the label arrives. Slots are fixed for five steps. When Index passes
 * _steps.Length, every item turns transparent, goes back to (-357, 20), and the object disables
 * itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Progress : MonoBehaviour {

    [SerializeField]
    private Transform[] _nums;
    [SerializeField]
    private Transform[] _steps;

    private Vector3[] _numPos;
    private Vector3[] _stepPos;

    /// <summary>
    /// Not reset on disable, so each later enable continues with the next step.
    /// </summary>
    public int Index;

    void Awake()
    {
        _numPos = new Vector3[]
        {
            new Vector3(75,220,0),
            new Vector3(304,166.5f,0),
            new Vector3(101,28.5f,0),
            new Vector3(323,-20,0),
            new Vector3(124,-152,0)
        };
        _stepPos = new Vector3[]
        {
            new Vector3(172,169,0),
            new Vector3(411,133,0),
            new Vector3(202,-13,0),
            new Vector3(417.5f,-47,0),
            new Vector3(222,-174,0)
        };
    }

    void OnEnable()
    {
        // Stops once every number has been shown, which keeps Index inside _nums and the five-slot
        // position tables.
        if (Index >= _nums.Length)
        {
            return;
        }

        ShowNum();
    }

    void ShowNum()
    {
        Debug.Log("步骤刷出来的音效");
        Singleton<AudioManager>.Instance.PlayEffect("甩1");

        _nums[Index].GetComponent<Image>().DOFade(1, 0.3f);
        // The label animation starts only after this move completes, through OnNumMoveComplete.
        _nums[Index].DOLocalMove(_numPos[Index], 0.3f).onComplete = OnNumMoveComplete;
    }
    void ShowStep()
    {
        _steps[Index].GetComponent<Image>().DOFade(1, 0.3f);
        _steps[Index].DOLocalMove(_stepPos[Index], 0.3f).onComplete = OnStepMoveComplete;

        _steps[Index].DOPunchScale(new Vector3(0.95f, 0.95f, 0.95f), 0.8f, 2, 1f);
    }

    void OnNumMoveComplete()
    {
        ShowStep();

        _nums[Index].DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f, 2, 1f);
    }
    void OnStepMoveComplete()
    {
        // Example with five steps: the fifth label brings Index to 5, which is not greater than 5,
        // so no reset happens here.
        Index++;
        if (Index > _steps.Length)
        {
            Vector3 pos = new Vector3(-357,20);
            for (int i = 0; i < _steps.Length; i++)
            {
                _nums[i].GetComponent<Image>().color = new Color(1, 1, 1, 0);
                _steps[i].GetComponent<Image>().color = new Color(1, 1, 1, 0);
                _nums[i].transform.localPosition = pos;
                _steps[i].transform.localPosition = pos;
            }

            // 关闭步骤界面
            gameObject.SetActive(false);
        }
    }
}
