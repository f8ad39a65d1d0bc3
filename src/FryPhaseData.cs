/*
 * Serializable settings for one phase of frying, so Unity can show and save them in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class FryPhaseData
{
    public GameObject obj;
    // 油
    public GameObject prefSoy;
    // 食物切换图片
    public Sprite sprite;
    // 火的大小
    public int fireSize;
    // 所在(该阶段)进度
    public float progress;
    // 提示语
    public string Message;
}
