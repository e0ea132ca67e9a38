/*
 * Drives the game's panels: home, game over, level pass, TGPanel and an in-house ad panel, all
 * found as children in Awake, which then opens the home panel. Panels slide in from and out to
 * local x 2000 with DOTween over one second. GameOver and GamePass play a sound, may show an ad
 * past the first level, and remember whether their panel is up. Starting or loading a level hands
 * the level to GameControy and slides the home panel away.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
public class UIControy : MonoBehaviour
{
    public static UIControy nInstace;

    public GameObject mapPrefab;



    private Transform GameStar;//主页
    private Transform GameOverPanel;//产出界面
    private Transform GamePassPanel;//过关界面
    private Transform TGJPanel;//超级吊图管家
    /// <summary>
    /// This is the home panel's world position captured in Awake; every shown panel slides back to
    /// this point, so all panels share the home panel's resting spot.
    /// </summary>
    private Vector3 centerPosition;

    private Transform SelfADPanel;//自身广告
    private void Awake()
    {
        nInstace = this;
        mapPrefab = transform.Find("Map/1").gameObject;
        GameStar = transform.Find("GameStar");
        centerPosition = GameStar.position;
        GameOverPanel = transform.Find("GameOver");
        GamePassPanel = transform.Find("GamePass");
        starAnima = GameObject.Find("Main Camera/Anima");
        TGJPanel = transform.Find("TGPanel");
        SelfADPanel = transform.Find("SelfADPanel");
        StarPanel();
    }

    private bool isHidOver;
    private bool isHidPass;
    GameObject starAnima;
    /// <summary>
    /// 主页
    /// </summary>
    public void StarPanel()
    { 
        PanelAnima(GameStar, true);
        if (LeveUIControl.nInstace != null)
        {
            LeveUIControl.nInstace.Init();
        }
    }

    /// <summary>
    /// 超级吊图panel
    /// </summary>
    public void TGPanelShow()
    {
        TGJPanel.gameObject.SetActive(true);
    }

    public void GameOver(bool isShow)
    {
       
        if (isShow == true)
        {
            // The interstitial appears only from level 2 on, only on non-Android platforms, and
            // only when the panel was not already shown.
            if (GameControy.nInstace.dicLeve >1)
            {
                if (!isHidOver)
                {
                    if (Application.platform != RuntimePlatform.Android)
                    {
                        CallAdmob.Instance.showInterstitial();
                    }
                }
            }
        }
        if (!isHidOver)
        {
            SoundControl.nInstace.PlaySoundEffect("lose");
        }
        isHidOver = isShow;

        PanelAnima(GameOverPanel, isShow);
    }

    public void GamePass(bool isShow)
    {
         
        if (isShow == true)
        {
            if (GameControy.nInstace.dicLeve >1)
            {
                if (!isHidPass)
                {
                  if (Application.platform != RuntimePlatform.Android)
                    {
                        // When ISRead returns true, the in-house ad panel is shown instead of the
                        // interstitial.
                        if (GameADControy.nInstace.ISRead())
                        {
                            ShowSelfAD();
                        }
                        else
                        {
                            CallAdmob.Instance.showInterstitial();
                        }
                    }
                }
            }
        }

        if (!isHidPass)
        {
            SoundControl.nInstace.PlaySoundEffect("win");
        }
        isHidPass = isShow;
      
        // Only showing the pass saves the next level and reports the pass; hiding it saves nothing.
        if (isShow)
        {
            // Saves the level after the one just cleared; for example, clearing level 4 stores 5.
            DataSave.SetMaxLeve(GameControy.nInstace.dicLeve + 1);
            UmengGameExample.nInstace.SetTGLeve(GameControy.nInstace.dicLeve);
        }
        PanelAnima(GamePassPanel, isShow);
    }

    public void NextPass()
    {
        // NextGame runs before the panel hides. Hiding with false saves nothing and plays no
        // sound, since isHidPass is still true.
        GameControy.nInstace.NextGame();
        GamePass(false);
    }

    public void ReplayGame()
    {
        GameControy.nInstace.Replay();
        GameOver(false);
    }

    /// <summary>
    /// 生成地图UI
    /// </summary>
    /// <returns></returns>
    public GameObject CreateMapUI()
    {
        var objClone = GameObject.Instantiate(mapPrefab);
        // The clone goes under the template's parent so it sits beside it, and its scale is reset
        // to 1 after reparenting.
        objClone.transform.SetParent(mapPrefab.transform.parent);
        objClone.SetActive(true);
        objClone.transform.localScale = new Vector3(1, 1, 1);

        return objClone;
    }

    public void StarBtn()
    {
        GameControy.nInstace.GameStart(DataSave.GetMaxLeve());
        PanelAnima(GameStar, false);
    }


    /// <summary>
    /// 显示自己广告
    /// </summary>
    public void ShowSelfAD()
    {
        SelfADPanel.gameObject.SetActive(true);
        var aD = GameADControy.nInstace.GetADData();
        SelfADPanel.Find("APPURL").GetComponent<Text>().text = aD.appUrl;
        SelfADPanel.Find("GameBtn/Text").GetComponent<Text>().text = aD.introduce;
        SelfADPanel.Find("GameBtn").GetComponent<Image>().sprite = aD.img;

        if (UmengGameExample.nInstace != null) 
        {
            UmengGameExample.nInstace.ShowSelfAD();
        }
    }
    public void OpenAppURl()
    {
        var nURL = SelfADPanel.Find("APPURL").GetComponent<Text>().text;
        HideSelfAD();
        // The panel is hidden first; the URL opens and the click is reported only if the text is
        // non-empty.
        if (nURL!= string.Empty)
        {
            if (UmengGameExample.nInstace != null)
            {
                UmengGameExample.nInstace.ClickSelfAD();
            }
            Application.OpenURL(nURL);
        }
    }

    /// <summary>
    /// 隐藏自己广告
    /// </summary>
    public void HideSelfAD()
    {
        SelfADPanel.gameObject.SetActive(false);
    }


    public void LoadGame(int nLeve)
    {
        GameControy.nInstace.GameStart(nLeve);
        PanelAnima(GameStar, false);
    }





    //UI动画 nPanel:哪个界面 isShow；显示还是隐藏
    public void PanelAnima(Transform nPanel, bool isShow) 
    {
        // Skips when the active state already matches isShow. During a hide slide the panel stays
        // active until the tween ends.
        if (nPanel.gameObject.activeSelf== isShow) { return; }
        if (nPanel == GameStar)
        {
            starAnima.SetActive(isShow);
        }
        float endPositionX= 2000;float moveTime = 1;
        if (isShow) 
        {
            nPanel.gameObject.SetActive(true);
            // A shown panel jumps to local x 2000 and then tweens in world space to
            // centerPosition. Hiding tweens local x back to 2000 and deactivates the panel on
            // completion.
            nPanel.localPosition = new Vector3(endPositionX, nPanel.localPosition.y, nPanel.localPosition.z);
            nPanel.DOMove(centerPosition,moveTime).SetEase(Ease.Linear).onComplete = () =>
            {
            };
        }
        else
        {
            nPanel.DOLocalMoveX(endPositionX, moveTime).SetEase(Ease.Linear).onComplete = () =>
            {
                nPanel.gameObject.SetActive(false);
            };
        }
     }
}
