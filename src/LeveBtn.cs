/*
 * Labels a level-select button with its number and enables it only up to the highest saved level;
 * clicking it asks UIControy to load that level.
 */
using UnityEngine.UI;
using UnityEngine;

public class LeveBtn : MonoBehaviour
{
    public int nLeve;

    public void SetLeve(int nNumber)
    {
        nLeve = nNumber;
        transform.Find("Text").GetComponent<Text>().text = nNumber + "";
        int maxLeve = DataSave.GetMaxLeve();
        if (nLeve <= maxLeve)
        {
            transform.GetComponent<Button>().interactable = true;
        }
        else
        {
            transform.GetComponent<Button>().interactable = false;
        }
    }


    public void BtnClick()
    {
        UIControy.nInstace.LoadGame(nLeve);
    }
}
