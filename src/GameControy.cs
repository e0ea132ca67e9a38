/*
 * Loads levels by number and tracks the current one: GameStart, NextGame and Replay all go through
 * LoadLeve, which swaps the map prefab under Game/Map, shows the help hand only on level 1 and
 * passes the level to UmengGameExample.
 */
using UnityEngine;

public class GameControy : MonoBehaviour
{
    public static GameControy nInstace;
    public bool isSelection = false;
    public int dicLeve = 1;
    void Awake()
    {
        nInstace = this;
    }

    public void GameStart(int nLeve)
    {
        LoadLeve(nLeve);
    }

    public void NextGame()
    {
        LoadLeve(dicLeve + 1);
    }

    public void Replay()
    {
        LoadLeve(dicLeve);
    }

    public void LoadLeve(int nLeve)
    {
        // A number past LeveUIControl.maxLeve shows the TG panel and leaves dicLeve unchanged, so
        // NextGame from the last level shows that panel again.
        if (nLeve > LeveUIControl.maxLeve)
        {
            UIControy.nInstace.TGPanelShow();
            return;
        }
        dicLeve = nLeve;
        Debug.Log("加载关卡:" + nLeve);
        GameObject nMap = Resources.Load("Prefab/Map" + nLeve) as GameObject;
        GameObject showMap = Instantiate(nMap);
        Transform nFather = GameObject.Find("Game/Map").transform;
        // Old maps are torn down through their OperationControl before the new map is parented, so
        // the loop never reaches the new one.
        if (nFather.childCount > 0)
        {
            for (int i = 0; i < nFather.childCount; i++)
            {
                nFather.GetChild(i).GetComponent<OperationControl>().DestroyInit();
            }
        }
        showMap.transform.SetParent(nFather);
        showMap.transform.localPosition = Vector3.zero;
        showMap.transform.localScale = new Vector3(1, 1, 1);


        if (nLeve == 1)
        {
            HelpControy.nInstace.SZAnima(true, showMap);
        }
        else
        {
            HelpControy.nInstace.SZAnima(false, null);
        }

        UmengGameExample.nInstace.SetLeve(nLeve);


    }

    /// <summary>
    /// Sets the shared pause flag and the selection flag to opposite values.
    /// </summary>
    public void InitData(bool isStar)
    {
        if (isStar)
        {
            DataConfig.isSuspend = true;
            isSelection = false;
        }
        else
        {
            DataConfig.isSuspend = false;
            isSelection = true;
        }
    }
}
