/*
 * Shows progress out of MaxProgress as the bar's fill, so 3 of 7 fills about 0.43. Without a bar
 * it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

// 进度条: 进度/最大值 显示在图片的 fillAmount 上
public class NormalProgress : Singleton<NormalProgress>
{
    public int MaxProgress = 7;   //需要点击的次数
    public Image imgBar;

    public void SetProgress(float progress)
    {
        if (imgBar != null)
            imgBar.fillAmount = progress / MaxProgress;
    }

    public void ResetProgress()
    {
        SetProgress(0);
    }
}
