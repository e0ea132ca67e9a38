/*
 * Static helpers that persist progress in PlayerPrefs: highest level reached, gold count and a
 * remove-ads flag. Every setter saves immediately. A missing key reads as 0, which the getters
 * treat as level 1 and ads not removed.
 */
using UnityEngine;

public class DataSave : MonoBehaviour
{
    public static string MaxLeve = "MaxLeve";
    public static string RemoveAD = "IsRemoveAD";
    public static string GoldName = "GoldNumber";

    //金币数量
    public static int goldLeveNumber = 1;
    public static int goldADNumber = 10;

    /// <summary>
    /// Only raises the stored level. With 5 stored, SetMaxLeve(3) returns without writing, while
    /// SetMaxLeve(7) stores 7.
    /// </summary>
    public static void SetMaxLeve(int nLeve)
    {
        int first = PlayerPrefs.GetInt(MaxLeve);
        if (nLeve <= first)
        {
            return;
        }

        PlayerPrefs.SetInt(MaxLeve, nLeve);
        PlayerPrefs.Save();
    }

    public static int GetMaxLeve()
    {
        int nLeve = PlayerPrefs.GetInt(MaxLeve);
        // On first run the key reads 0, so 1 is written and returned.
        if (nLeve < 1)
        {
            SetMaxLeve(1);
            nLeve = 1;
        }
        return nLeve;
    }
    
    public static int overNextLeve = -20;



    public static int GetGoldNumber()
    {
        int nMoney = PlayerPrefs.GetInt(GoldName);
        return nMoney;
    }

    //金币数量
    public static void SetGoldNumber(int goldNumber)
    {
        PlayerPrefs.SetInt(GoldName, goldNumber);
        PlayerPrefs.Save();
    }



    public static bool GetIsRemoveAD()
    {
        int nRemoveAD = PlayerPrefs.GetInt(RemoveAD);
        if (nRemoveAD < 1)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Only ever writes 1; passing false leaves the stored value, so the flag can't be cleared
    /// here. The appended empty string leaves the key equal to RemoveAD.
    /// </summary>
    public static void SetIsRemoveAD(bool isRemove)
    {
        if (isRemove)
        {
            PlayerPrefs.SetInt(RemoveAD + string.Empty, 1);
            PlayerPrefs.Save();
        }
    }
}
