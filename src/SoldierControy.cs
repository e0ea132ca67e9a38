/*
 * Moves one soldier in a straight line toward a target map each frame and, on arrival, hides it
 * and applies its attack. InitData must run first, since it sets the target, strength and speed
 * and turns movement on. MoveOver removes the soldier from OperationControl's tracking, then calls
 * UnderAttack on the target with the soldier's side.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

public class SoldierControy : MonoBehaviour
{
    private MapControl nTargetMap;
    public DataConfig.SoldiersType mapID;//己方图
    private int nAttack;
    private float nSpeed;
    private Vector3 targetPosition;
    private bool isMove;
    public MapControl selfMapControl;
    public void InitData(MapControl mapControl, MapControl targetMap, int attack, float speed)
    {
        selfMapControl = mapControl;
        nTargetMap = targetMap;
        targetPosition = targetMap.transform.position;
        mapID = mapControl.mapID;
        nAttack = attack;
        // Speed is scaled by the owning map's attackSpeed, and Update multiplies it again by
        // DataConfig.moveSpeed and the frame time.
        nSpeed = speed * mapControl.attackSpeed;
        this.gameObject.SetActive(true);
        isMove = true;
        this.transform.LookAt(targetPosition);
    }

    public void IsSelfMap()
    { 
    }
    private void InitData()
    {
    }

    private void Update()
    {
        if (isMove)
        {
          
           Vector3 direction = targetPosition - this.transform.position;
            this.transform.position += direction.normalized * nSpeed *DataConfig.moveSpeed* Time.deltaTime;
            // Arrival is any distance under 1 unit, so the soldier never has to land exactly on
            // the target.
            if (Vector3.Distance(targetPosition, this.transform.position) < 1f)
            {
                MoveOver(); }
        }

    }

    public void MoveOver()
    {
        isMove = false;
        this.gameObject.SetActive(false);
        OperationControl.nInstace.UpdateAllSoldier(this, false);
        nTargetMap.UnderAttack(nAttack, mapID);

        if (mapID == DataConfig.SoldiersType.self)
        {
            MMVibrationManager.Haptic(HapticTypes.LightImpact);
        }
    }


}
