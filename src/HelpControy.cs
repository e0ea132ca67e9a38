/*
 * Shows a help panel on demand and loops a hand image between two screen points taken from the
 * map's first two children. SZAnima sets the points, the flag and the panel; StarAnima restarts
 * itself from each tween's onComplete until the flag is cleared.
 */
using UnityEngine;

using DG.Tweening;
public class HelpControy : MonoBehaviour
{
    public static HelpControy nInstace;
    GameObject helpPanel;
    Transform szImg;

    Vector3 starP;
    Vector3 endP;

    bool isStarAnima = false;

    void Awake()
    {
        nInstace = this;
        helpPanel = transform.Find("HelpPanel").gameObject;
        szImg = transform.Find("HelpPanel/SZImg");
    }

    public void SZAnima(bool isShow,GameObject map)
    {
        // With a null map, the previous start and end points are kept.
        if (map != null)
        {
            starP = Camera.main.WorldToScreenPoint(map.transform.GetChild(0).position);
            endP = Camera.main.WorldToScreenPoint(map.transform.GetChild(1).position);
        }
        isStarAnima = isShow;
        helpPanel.SetActive(isShow);
        if (isShow)
        {
            StarAnima();
        }
    }

    public void StarAnima()
    {
        if (!isStarAnima)
        {
            return;
        }
        // Each pass ends any hand tween still running, snaps back to the start and tweens to the end
        // in 2 seconds, linearly.
        szImg.DOKill();
        szImg.position = starP;
        Tweener nT = szImg.DOMove(endP, 2, false);
        nT.SetEase(Ease.Linear);
        nT.onComplete = () => { StarAnima(); };
    }

    void Update()
    {

    }

}
