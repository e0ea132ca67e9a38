/*
 * Downloads a JSON config on Awake. If the entry whose id matches dicID is enabled, it takes that
 * entry's percentage and fetches a second JSON listing games to promote. Each listed image is
 * fetched in its own coroutine and, on success, adds a ShowDataType with a sprite and store link
 * to the static dataList. ISRead decides by chance whether to show one, and GetADData picks one at
 * random. Because downloads finish in any order, the list fills gradually.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One promoted game as shown to the player.
/// </summary>
public class ShowDataType
{
    public string gameID;
    public Sprite img;
    public string name;
    public string introduce;

    public string appUrl = string.Empty;
}

public class GameADControy : MonoBehaviour
{
    public static GameADControy nInstace;

    /// <summary>
    /// Static, so it is shared by every instance; it is cleared when the second JSON arrives.
    /// </summary>
    public static List<ShowDataType> dataList = new List<ShowDataType>();

    public string urlHead = "http://game.example:8080/MyGame/ADShow.txt";
    /// <summary>
    /// Compared as a string against each config entry's "id".
    /// </summary>
    public int dicID = 1443975329;

    /// <summary>
    /// Percent chance, 0 to 100, that ISRead returns true. It is set from the config and stays 0
    /// until then.
    /// </summary>
    public int Proportion;

    private bool isRead = false;
    public bool GetIsRead {
        get {
            return isRead;
        }
    }
    private string appUrlHead = "https://itunes.apple.com/cn/app/id";

    void Awake()
    {
        nInstace = this;
        StartCoroutine(InitData());
    }

    IEnumerator InitData()
    {
        WWW www = new WWW(urlHead);
        yield return www;

        // A failed download stops here, so dataList stays empty and ISRead returns false.
        if (www.error == null && www.text != null)
        {
            JXInitData(www.text);
        }
    }

    public void JXInitData(string nData)
    {

        Hashtable ht = (Hashtable)MiniJSON.jsonDecode(nData);

        if (!ht.ContainsKey("allClose")
            || !ht.ContainsKey("data"))
        {
            return;
        }

        // An "allClose" value of "1" stops all further processing.
        if (ht["allClose"].ToString() == "1")
        {
            Debug.LogError("继续执行下面");
            return;
        }

        ArrayList list = ht["data"] as ArrayList;
        // Stops at the first entry missing any of the four keys, so entries after it are ignored.
        for (int i = 0; i < list.Count; i++)
        {
            Hashtable ht1 = (Hashtable)list[i];

            if (!ht1.ContainsKey("id")
              || !ht1.ContainsKey("isClose")
              || !ht1.ContainsKey("dataUrl")
              || !ht1.ContainsKey("Proportion"))
            {
                break;
            }

            string id = ht1["id"].ToString();

            if (id == dicID.ToString())
            {
                if (ht1["isClose"].ToString() == "1")
                {
                    string dataUrl = ht1["dataUrl"].ToString();
                    // A value that fails to parse sets Proportion to 0, so ISRead then never
                    // returns true.
                    int.TryParse(ht1["Proportion"].ToString(), out Proportion);
                    // Each matching entry starts its own download; with several matches,
                    // Proportion keeps the last one parsed.
                    StartCoroutine(JXGameData(dataUrl));
                }
            }
        }
    }

    IEnumerator JXGameData(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null && www.text != null)
        {
            JXADData(www.text);
        }
    }

    private void JXADData(string nData)
    {
        // The list is cleared before parsing, so a reply without "data" leaves it empty.
        dataList.Clear();
        Hashtable ht = (Hashtable)MiniJSON.jsonDecode(nData);

        if (!ht.ContainsKey("data"))
        {
            return;
        }

        ArrayList list = ht["data"] as ArrayList;
        for (int i = 0; i < list.Count; i++)
        {
            Hashtable ht1 = (Hashtable)list[i];

            string gameID = ht1["id"].ToString();
            string imgUrl = ht1["imgUrl"].ToString();
            // The "introduce" field is used for both the name and the introduction of the entry.
            string gameName = ht1["introduce"].ToString();

            if(imgUrl != null)
            {
                StartCoroutine(LoadImg(gameID, imgUrl, gameName, gameName));
            }
        }
    }

    IEnumerator LoadImg(string gameID, string imgUrl, string gameName, string introduce)
    {
        WWW www = new WWW(imgUrl);
        yield return www;

        if (www.error == null && www.texture != null)
        {
            ShowDataType showData = new ShowDataType();
            showData.gameID = gameID;
            showData.name = gameName;
            showData.introduce = introduce;
            // The store link is appUrlHead followed by the game id.
            showData.appUrl = appUrlHead + gameID;
            Texture2D te = www.texture;
            // The sprite covers the whole texture with a centred pivot.
            showData.img = Sprite.Create(te, new Rect(0, 0, te.width, te.height), new Vector2(0.5f, 0.5f));
            
            dataList.Add(showData);
        }
    }

    public bool ISRead()
    {
        bool isShow = false;
        if (dataList.Count > 0)//显示
        {
            // Random.Range on ints returns 0 to 99 here; with Proportion 30, values 0 to 29 show,
            // which is 30 of 100.
            int rad = Random.Range(0, 100);
            if(rad < Proportion)
            {
                isShow = true;
            }
        }
        return isShow;
    }



    /// <summary>
    /// Call only when dataList has items; with an empty list Range(0, 0) gives 0 and the index is
    /// out of range.
    /// </summary>
    public ShowDataType GetADData()
    {
        int nRand = Random.Range(0, dataList.Count);
        return dataList[nRand];
    }
}
