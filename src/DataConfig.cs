/*
 * Holds global tuning values and the isSuspend flag, which ClickControl reads to gate pointer
 * input and GameControy.InitData sets.
 */
using UnityEngine;

public static class DataConfig
{
    public static bool isSuspend = false;
    /// <summary>
    /// Returns a tenth of number, or 0 when that tenth exceeds numberSoldiers; with numberSoldiers
    /// at 10, an input of 50 gives 5 and an input of 200 gives 0.
    /// </summary>
    public static float GetNumberSoldiers(float number)
    {
        float nMinSoldiers = number / 10;
        if (numberSoldiers - nMinSoldiers < 0)
        {
            return 0;
        }
        return nMinSoldiers;
    }
    public static float scSpeed = 2;
    public static float moveSpeed = 2;
    public static float arrowOffset = 90;
    public static int MinSoldier = 100;
    public static string maxLeve = "MaxLeve";
    public static float distanceMap = 1f;

    public static float attackSpeed = 3;
    public static float sbNumber = 0.01f;
    public static float scSpeedNumber = 5;
    public static float defenseNumber = 8;
    public static float nullMap = 30;
    public static float numberDisparity = 1.2f;
    public static float numberSoldiers = 10f;

    public enum SoldiersType
    {
        NULL,
        self,
        ID2,
        ID3,
        ID4
    }
}
