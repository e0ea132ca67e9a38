using UnityEngine;

/// <summary>
/// The scene's analytics reporter: levels started and passed, and the in-house advert shown and
/// clicked, each sent through Umeng.
/// </summary>
public class UmengGameExample : MonoBehaviour
{
    public static UmengGameExample nInstace;

    void Awake()
    {
        nInstace = this;
    }

    public void SetLeve(int nLeve)
    {
        Umeng.Analytics.StartLevel(nLeve + "");
    }

    public void SetTGLeve(int nLeve)
    {
        Umeng.Analytics.FinishLevel(nLeve + "");
    }

    public void ShowSelfAD()
    {
        Umeng.Analytics.Event("ShowSelfAD");
    }

    public void ClickSelfAD()
    {
        Umeng.Analytics.Event("ClickSelfAD");
    }
}
