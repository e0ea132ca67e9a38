/*
 * Runs one base on the map. It tints the base by its owning side, builds a screen-space UI panel
 * for it, moves its troop count toward its capacity over time, and hands the base to an attacker
 * whose arrivals exceed its garrison. Mouse events go to the OperationControl singleton, which
 * gathers the selected bases and calls DispatchTroops to send half the garrison through the
 * SoldierCreate component under the "soldier" child. UnderAttack is where troops land, and after
 * each arrival it asks OperationControl to check for a win or a loss. CreateUI, reached through
 * InitGame, must run before any method that looks up children of UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.NiceVibrations;

public class MapControl : MonoBehaviour {

    public GameObject UI;
    private Text sxTxt;
    /// <summary>
    /// Gates production in Update, and only InitGame sets it.
    /// </summary>
    public bool isCB;
    /// <summary>
    /// Current garrison count. SetType resets it to 0 for neutral bases.
    /// </summary>
    public int dicNumber;
    /// <summary>
    /// Divides the base production interval, so 2 halves the wait between units.
    /// </summary>
    public float scSpeed = 1f;
    /// <summary>
    /// Capacity. Update moves dicNumber one unit at a time toward it, from above or below.
    /// </summary>
    public int sbNumber = 100;
    public float attackSpeed = 1f;
    public int defense = 1;
    public bool isSelection;
    /// <summary>
    /// Scale captured in Awake and used as the rest size for the count text after each tween.
    /// </summary>
    Vector3 selfScale;
    public DataConfig.SoldiersType mapID;
    public List<SoldierControy> nSoldierControy = new List<SoldierControy>();
    GameObject soldier;
    /// <summary>
    /// Neighbours that RoadInit links with roads when road mode is on.
    /// </summary>
    public GameObject[] mapRoad;
    /// <summary>
    /// Bases this one may attack in road mode. AddAttack keeps the links symmetric and free of
    /// duplicates.
    /// </summary>
    public List<GameObject> targeMaps;

    private float cbTimer;

    void Awake() {
        SetType();
        
        selfScale = transform.localScale;
    }

    /// <summary>
    /// For each non-null neighbour, picks a road graphic under the UI's "Roads" child. Every entry
    /// but the last reuses the child at the same index, and the last clones child 0. For example,
    /// with three neighbours, indexes 0 and 1 use children 0 and 1, and index 2 gets a fresh copy.
    /// InitRoad ignores pairs already linked from the other end, and AddAttack records the link in
    /// both bases.
    /// </summary>
    private void RoadInit() {
        if (OperationControl.nInstace.isRoad) {
            for (int i = 0; i < mapRoad.Length; i++) {
                GameObject item = mapRoad[i];
                if (item != null) {
                    Transform roads = UI.transform.Find("Roads");
                    GameObject newTargetRoad;
                    if (i >= (mapRoad.Length - 1)) {
                        newTargetRoad = Instantiate(roads.GetChild(0).gameObject);
                        newTargetRoad.transform.SetParent(roads);
                        newTargetRoad.transform.position = roads.GetChild(0).position;
                        newTargetRoad.transform.localScale = new Vector3(1, 1, 1);
                    } else {
                        newTargetRoad = roads.GetChild(i).gameObject;
                    }
                    OperationControl.nInstace.InitRoad(gameObject, item, newTargetRoad);
                    AddAttack(item);
                }
            }
        }
    }

    /// <summary>
    /// Adds the link in both directions. The scans make repeated calls harmless, and nItem must
    /// carry a MapControl.
    /// </summary>
    public void AddAttack(GameObject nItem) {
        bool isFind = false;
        for (int i = 0; i < targeMaps.Count; i++) {
            if (targeMaps[i] == nItem) {
                isFind = true;
            }
        }
        if (!isFind) {
            targeMaps.Add(nItem);
        }
        bool isTargetFind = false;
        MapControl targetMapControl = nItem.GetComponent<MapControl>();
        for (int i = 0; i < targetMapControl.targeMaps.Count; i++) {
            if (targetMapControl.targeMaps[i] == gameObject) {
                isTargetFind = true;
            }
        }
        if (!isTargetFind) {
            targetMapControl.targeMaps.Add(gameObject);
        }
    }

    /// <summary>
    /// The prefab starts at the base origin with zero scale. It is named "soldier" because
    /// DispatchTroops finds it by that name.
    /// </summary>
    public void CreateSoldier() {
        GameObject item = Resources.Load("soldier") as GameObject;
        GameObject nS = Instantiate(item);
        nS.transform.SetParent(transform);
        nS.transform.localPosition = Vector3.zero;
        nS.transform.localScale = Vector3.zero;
        nS.name = "soldier";
        soldier = nS;
    }

    /// <summary>
    /// The panel is placed at the base's screen position and copies the base's scale. Labels and
    /// roads are built only after UI is assigned, because both read it.
    /// </summary>
    public void CreateUI() {
        UI = UIControy.nInstace.CreateMapUI();
        UI.transform.localScale = transform.localScale;
        UI.transform.position = Camera.main.WorldToScreenPoint(transform.position);
        UIUpdate();
        RoadInit();
    }

    /// <summary>
    /// The capacity label is always written. The extras line lists only multipliers above 1, in the
    /// order production, move, defense, so scSpeed 2 with defense 3 gives "产速: X 2 防御: X 3". When
    /// no multiplier is above 1, sxTxt is left as it was.
    /// </summary>
    public void UIUpdate() {
        string sxStr = string.Empty;
        UI.transform.Find("rlTxt").GetComponent<Text>().text = "容量: " + sbNumber;
        if (scSpeed > 1) {
            sxStr = "产速: X " + scSpeed;
        }
        if (attackSpeed > 1) {
            sxStr = sxStr + " 移动: X " + attackSpeed;
        }
        if (defense > 1) {
            sxStr = sxStr + " 防御: X " + defense;
        }
        if (sxStr != string.Empty) {
            UI.transform.Find("sxTxt").gameObject.SetActive(true);
            UI.transform.Find("sxTxt").GetComponent<Text>().text = sxStr;
        }
    }

    /// <summary>
    /// Maps the owner to a colour. Neutral is fully transparent and its count is cleared, the
    /// player's side is opaque red, the three other sides use alpha 0.3, and any other value stays
    /// grey. The same colour goes to the SelfQZ sprite and to the FloorGlow particle start colour.
    /// </summary>
    public void SetType() {
        Color nColor = Color.gray;
        float qzValue = 0.3f;

        if (mapID == DataConfig.SoldiersType.NULL) {
            nColor = Color.blue;
            dicNumber = 0;
            nColor.a = 0f;
        } else if (mapID == DataConfig.SoldiersType.self) {
            nColor = Color.red;
            nColor.a = 1f;
        } else if (mapID == DataConfig.SoldiersType.ID2) {
            nColor = Color.green;
            nColor.a = qzValue;
        } else if (mapID == DataConfig.SoldiersType.ID3) {
            nColor = Color.magenta;
            nColor.a = qzValue;
        } else if (mapID == DataConfig.SoldiersType.ID4) {
            nColor = Color.cyan;
            nColor.a = qzValue;
        }
        transform.Find("SelfQZ").GetComponent<SpriteRenderer>().color = nColor;
        var glowMain = transform.Find("Model/1/FloorGlow").GetComponent<ParticleSystem>().main;
        glowMain.startColor = nColor;
    }

    public void InitGame() {
        isCB = true;
        CreateUI();
    }

    /// <summary>
    /// Restarts the production wait from zero.
    /// </summary>
    public void InitTimer() {
        cbTimer = 0f;
    }

    void Update() {
        // Production needs InitGame to have run, DataConfig.isSuspend to be true and the base to
        // have an owner.
        if (isCB && DataConfig.isSuspend && mapID != DataConfig.SoldiersType.NULL) {
            if (dicNumber < sbNumber) {
                cbTimer += Time.deltaTime;
                // With a base interval of 1 and scSpeed 2, one unit changes every 0.5 seconds.
                // Counts equal to capacity stay where they are.
                if (cbTimer > (DataConfig.scSpeed / scSpeed)) {
                    // Resetting to zero, rather than subtracting, drops any time left over past
                    // the threshold.
                    cbTimer = 0f;
                    dicNumber++;
                    UpdateTxt(dicNumber);
                }
            } else if (dicNumber > sbNumber) {
                cbTimer += Time.deltaTime;
                if (cbTimer > (DataConfig.scSpeed / scSpeed)) {
                    cbTimer = 0f;
                    dicNumber--;
                    UpdateTxt(dicNumber);
                }
            }
        }
    }
    
    public void UpdateTxt(int nValue) {
        UI.transform.Find("dicTxt").GetComponent<Text>().text = "" + nValue;
    }

    /// <summary>
    /// All four mouse callbacks do nothing while DataConfig.isSuspend is false, the same flag that
    /// gates production.
    /// </summary>
    public void OnMouseEnter() {
        if (!DataConfig.isSuspend) {
            return;
        }
        OperationControl.nInstace.MapMouseEnter(transform);
    }

    void OnMouseDown() {
        if (!DataConfig.isSuspend) {
            return;
        }
        OperationControl.nInstace.MapClick(transform);
    }

    void OnMouseExit() {
        if (!DataConfig.isSuspend) {
            return;
        }
        OperationControl.nInstace.MapMouseExit(transform);
    }

    void OnMouseUp() {
        if (!DataConfig.isSuspend) {
            return;
        }
        OperationControl.nInstace.MapMouseUp(transform);
    }

    public void DispatchTroops(MapControl targetMap, List<MapControl> targetMaps = null) {
        // Sends the floor of half the garrison and keeps the rest: 7 sends 3 and keeps 4, and 2
        // sends 1 and keeps 1. A single unit never leaves.
        if (dicNumber >  1) {
            int sendNumber = 0;
            if (dicNumber % 2 == 0) {
                sendNumber = dicNumber / 2;
            } else {
                sendNumber = (dicNumber - 1) / 2;
            }
            dicNumber = dicNumber - sendNumber;
            UpdateTxt(dicNumber);
            // The spawner is the child of "soldier" at the index equal to mapID's numeric value,
            // so those children must follow the enum order.
            transform.Find("soldier").GetChild((int)mapID).GetComponent<SoldierCreate>().InitCreate(this, targetMap, sendNumber, scSpeed);
        }
    }

    /// <summary>
    /// Hostile arrivals subtract. If the result is zero or less, the base flips to the attacker
    /// with the surplus as its garrison: 5 defenders hit by 8 leaves 3 for the attacker, and a hit
    /// of exactly 5 leaves 0 under the new owner. Friendly arrivals add.
    /// </summary>
    public void UnderAttack(int attack, DataConfig.SoldiersType attackID) {
        if (attackID != mapID) {
            // The animation runs before any change of owner, so vibration fires when a base the
            // player still holds is hit.
            PlayAttackAnima(true);
            int temp = dicNumber - attack;
            if (temp > 0) {
                dicNumber = temp;
                UpdateTxt(dicNumber);
            } else {
                dicNumber = -temp;
                mapID = attackID;
                SetType();
                UpdateTxt(dicNumber);
            } 
        } else {
            PlayAttackAnima(false);
            dicNumber = dicNumber + attack;
            UpdateTxt(dicNumber);
        }
        // Called after every arrival so the game can end as soon as the last base or soldier
        // changes side.
        OperationControl.nInstace.GmaeOver();
    }

    /// <summary>
    /// A hit shrinks the count text to 60% of the base's x scale, and a reinforcement grows it to
    /// 150%. The tween lasts 0.1 seconds, then the text snaps back to selfScale.x.
    /// </summary>
    private void PlayAttackAnima(bool isAttack) {
        float nValue = selfScale.x;
        if (isAttack) {
            nValue = selfScale.x * 0.6f;
            if (mapID == DataConfig.SoldiersType.self) {
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
            }
        } else {
            nValue = selfScale.x * 1.5f;
        }
        Transform currentTransform = UI.transform.Find("dicTxt");
        var tweener = currentTransform.DOScale(nValue, 0.1f);
        tweener.SetEase(Ease.Linear);
        tweener.onComplete = delegate () {
            currentTransform.localScale = new Vector3(selfScale.x, selfScale.x, 1);
        };

    }
}
