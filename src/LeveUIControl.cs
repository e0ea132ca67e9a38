/*
 * Fills the level-select grid on Awake and sizes its container. With more than ten children it
 * relabels the existing buttons; otherwise it clones the first child as a template maxLeve times,
 * numbering the buttons from 1.
 */
using UnityEngine;

public class LeveUIControl : MonoBehaviour
{
    public static LeveUIControl nInstace;

    public static int maxLeve = 20;
    void Awake()
    {
        nInstace = this;
        Init();
    }

    public void Init()
    {
        GameObject fristBtn = transform.GetChild(0).gameObject;
        if (transform.childCount > 10)
        {       
            for (int i = 1; i < transform.childCount; i++)
            {
                LeveBtn nLeveBtn = transform.GetChild(i).GetComponent<LeveBtn>();
                nLeveBtn.SetLeve(i);
            }
        }
        else
        {
            for (int i = 0; i < maxLeve; i++)
            {
                GameObject nBtn = Instantiate(fristBtn);
                nBtn.SetActive(true);
                nBtn.name = i + 1 + "";
                nBtn.transform.SetParent(transform);
                LeveBtn nLeveBtn = nBtn.GetComponent<LeveBtn>();
                nLeveBtn.SetLeve(i + 1);
            }
        }

        int nBtnStarNumber = 5;
        int nBtnHight = 120;

        // Rows assume five buttons each: with maxLeve at 20 that gives 4 rows of 120, a height of
        // 480 and a y offset of -240.
        int nRow = Mathf.CeilToInt(maxLeve / nBtnStarNumber);

        Vector2 nSize = transform.GetComponent<RectTransform>().sizeDelta;
        int nHight = nBtnHight * nRow;
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(nSize.x, nHight);
        transform.GetComponent<RectTransform>().localPosition = new Vector2(0, -nHight / 2);
    }

}
