// Stand-in for the ad service's UI_ShowAd: shows no ad, only logs and counts the calls.
using UnityEngine;

public class UI_ShowAd : MonoBehaviour
{
    public int ShowCount;
    public void Show() { ShowCount++; Debug.Log("UI_ShowAd.Show()"); }
    public void Show(bool b) { ShowCount++; Debug.Log("UI_ShowAd.Show(" + b + ")"); }
}
