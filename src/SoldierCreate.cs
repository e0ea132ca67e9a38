/*
 * Spawns a wave of soldiers under this object, reusing inactive children and cloning a template
 * when there are too few. Awake reads slot positions from the child of Game/soldier that shares
 * this object's name, and that child's first child is the clone template. InitCreate caps the
 * soldier count at the number of slots. It then places each soldier on its slot, splits the attack
 * among them and registers each one with OperationControl.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierCreate : MonoBehaviour
{
    private GameObject soldierPrefab;
    private List<SoldierControy> soldierControy = new List<SoldierControy>();
    private List<Vector3> soldierPosition = new List<Vector3>();
    private GameObject nItem;
    private void Awake()
    {
        soldierPrefab = GameObject.Find("Game/soldier");
        var nSoldier = soldierPrefab.transform.Find(transform.name);
        nItem = nSoldier.GetChild(0).gameObject;
        for (int i = 0; i < nSoldier.childCount; i++)
        {
            soldierPosition.Add(nSoldier.GetChild(i).localPosition);
        }
    }

     

    public void InitCreate(MapControl mapControl, MapControl targetMap, int attack, float speed)
    {
        // Only inactive children are gathered, so soldiers still marching from an earlier wave are
        // left alone.
        soldierControy.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
               soldierControy.Add(child.GetComponent<SoldierControy>());
            }
        }
        int j = 0;
        // The soldier count j is the attack capped at the slot count. With 5 slots, an attack of 3
        // sends 3 soldiers, 12 sends 5, and 0 sends none.
        if (attack > soldierPosition.Count)
        {
            j = soldierPosition.Count;
        }
        else
        {
            j = attack;
        }
        if (j > soldierControy.Count)
        {
            int numJ = j - soldierControy.Count;
            for (int i = 0; i < numJ; i++)
            {
                GameObject objSoldier = GameObject.Instantiate(nItem);
                objSoldier.transform.SetParent(this.transform);
                objSoldier.transform.localScale = new Vector3(1, 1, 1);
                soldierControy.Add(objSoldier.GetComponent<SoldierControy>());
            }
        }
         
        for (int i = 0; i < j; i++)
        {
            soldierControy[i].transform.localPosition = soldierPosition[i];
            soldierControy[i].gameObject.SetActive(true);
            if (attack <= soldierPosition.Count)
            {
                // When every soldier fits in a slot, each one carries an attack of exactly 1, so
                // the total equals attack.
                soldierControy[i].InitData(mapControl, targetMap, 1, speed);
            }
            else
            {
                // Integer division, so floored. Example: attack 12 with 5 slots gives j2 = 2;
                // the first four carry 2 and the last carries 12 - 2*4 = 4, so the total stays 12.
                int j2= attack / soldierPosition.Count;
                if (i== j - 1)
                {
                    soldierControy[i].InitData(mapControl, targetMap, attack - j2* (j-1), speed);
                }
                else
                {
                    soldierControy[i].InitData(mapControl, targetMap, j2, speed);
                }
            }
            OperationControl.nInstace.UpdateAllSoldier(soldierControy[i], true);
        }
    }



}
