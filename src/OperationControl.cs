/*
 * Singleton that turns player drags into attacks over the bases that are its direct children.
 * Pressing on an owned base starts a selection, and hovering adds more owned bases and records the
 * hovered base as the target. OnGUI draws an arrow from each selected base toward the target or
 * the pointer, and releasing dispatches troops and clears the selection. It also records roads,
 * tracks soldiers in flight, and decides defeat or victory after each arrival.
 */
using System.Collections.Generic;
using UnityEngine;

public class OperationControl : MonoBehaviour {

    public static OperationControl nInstace;
    MapControl targetMap;
    public bool isRoad;
    /// <summary>
    /// One entry per linked pair, stored in whichever order it was first seen.
    /// </summary>
    List<KeyValuePair<GameObject, GameObject>> roadShip = new List<KeyValuePair<GameObject, GameObject>>();
    /// <summary>
    /// Current drag selection in the order added. It may include the target base.
    /// </summary>
    List<MapControl> selfMapControl = new List<MapControl>();
    public List<MapControl> allMapControl = new List<MapControl>();
    /// <summary>
    /// Soldiers in flight. GmaeOver reads them so a game cannot end while troops are still
    /// travelling.
    /// </summary>
    List<SoldierControy> allSoldier = new List<SoldierControy>();
    Transform MousePosition;

    private void Awake() {
        nInstace = this;
        GetAllMapControl();
        MousePosition = GameObject.Find("Canvas/MousePosition").transform;
    }

    public void InitRoad(GameObject item, GameObject target, GameObject nRoad) {
        bool isFind = false;
        foreach (KeyValuePair<GameObject, GameObject> row in roadShip) {
            // Pairs are matched in both orientations, so A-B and B-A yield one road.
            if (row.Value == item && row.Key == target) {
                isFind = true;
                break;
            } else if (row.Value == target && row.Key == item) {
                isFind = true;
                break;
            }
        }
        if (!isFind) {
            roadShip.Add(new KeyValuePair<GameObject, GameObject>(item, target));
            Transform road = nRoad.transform;

            road.LookAt(target.transform);
            // Points the road's x axis at the target's UI panel.
            road.right = target.GetComponent<MapControl>().UI.transform.position - road.position;

            road.gameObject.SetActive(true);
            Vector2 vectorA = item.GetComponent<MapControl>().UI.GetComponent<RectTransform>().localPosition;
            Vector2 vectorB = target.GetComponent<MapControl>().UI.GetComponent<RectTransform>().localPosition;
            // The road image is the distance between panel centres minus 180, centred at half that
            // plus 95. Panels 500 apart give an image 320 long spanning 95 to 415, which leaves 95
            // clear at the source and 85 at the target.
            float distance = Vector2.Distance(vectorA, vectorB) - 180;
            RectTransform rect = road.Find("img").GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(distance, rect.sizeDelta.y);
            rect.localPosition = new Vector2(distance / 2 + 95, rect.localPosition.y);
        }
    }

    void Start() {
        InitAllMap();
    }

    /// <summary>
    /// Bases initialise in hierarchy order, and every child must carry a MapControl.
    /// </summary>
    public void InitAllMap() {
        for (int i = 0; i < transform.childCount; i++) {
            MapControl nMapControl = transform.GetChild(i).GetComponent<MapControl>();
            nMapControl.InitGame();
        }
        GameControy.nInstace.InitData(true);
    }

    public void GetAllMapControl() {
        // Rebuilt from scratch, so the list order matches the hierarchy.
        allMapControl.Clear();
        for (int i = 0; i < transform.childCount; i++) {
            allMapControl.Add(transform.GetChild(i).GetComponent<MapControl>());
        }
    }

    /// <summary>
    /// Keeps the global list and the home base's list in step. The soldier's selfMapControl must
    /// already be set.
    /// </summary>
    public void UpdateAllSoldier(SoldierControy nSoldier, bool isAdd) {
        if (isAdd) {
            allSoldier.Add(nSoldier);
            nSoldier.selfMapControl.nSoldierControy.Add(nSoldier);
        } else {
            allSoldier.Remove(nSoldier);
            nSoldier.selfMapControl.nSoldierControy.Remove(nSoldier);
        }
    }

    /// <summary>
    /// Defeat is reported when no base belongs to the player and no player soldier is travelling.
    /// Victory is reported when every base is the player's and no other soldier is travelling.
    /// Neutral bases count as "other", so they must all be taken to win. Defeat is checked first.
    /// </summary>
    public void GmaeOver() {
        bool hasOtherMap = false;
        bool hasSelfMap = false;

        for (int i = 0; i < allMapControl.Count; i++) {
            if (allMapControl[i].mapID == DataConfig.SoldiersType.self) {
                hasSelfMap = true;
            } else {
                hasOtherMap = true;
            }
        }
        if (!hasSelfMap) {
            bool hasSelfSoldier = false;
            for (int i = 0; i < allSoldier.Count; i++) {
                if (allSoldier[i].mapID == DataConfig.SoldiersType.self) {
                    hasSelfSoldier = true;
                    break;
                }
            }
            if (!hasSelfSoldier) {
                UIControy.nInstace.GameOver(true); 
                return;
            }
        }
        if (!hasOtherMap) {
            bool hasOtherSoldier = false;
            for (int i = 0; i < allSoldier.Count; i++) {
                if (allSoldier[i].mapID != DataConfig.SoldiersType.self) {
                    hasOtherSoldier = true;
                    break;
                }
            }
            if (!hasOtherSoldier) {
                UIControy.nInstace.GamePass(true);
                return;
            }
        }
    }

    /// <summary>
    /// Clears the selection and the target, hides every arrow and collapses each line to width 0,
    /// so the next drag starts empty.
    /// </summary>
    private void InitData() {
        selfMapControl.Clear();
        targetMap = null;
        for (int i = 0; i < transform.childCount; i++) {
            GameObject item = transform.GetChild(i).GetComponent<MapControl>().UI;
            if (item != null) {
                item.transform.Find("targetLine").gameObject.SetActive(false);
                Transform tr = item.transform.Find("targetLine/Line");
                tr.gameObject.SetActive(false);
                tr.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tr.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
    }
    

    /// <summary>
    /// Recomputed on every OnGUI call. Each selected base's arrow points at the target panel if one
    /// is hovered, otherwise at the pointer. Its line is the distance minus DataConfig.arrowOffset,
    /// centred at half that length so it grows out from the base.
    /// </summary>
    void OnGUI() {
        if (selfMapControl.Count > 0) {
            for (int i = 0; i < selfMapControl.Count; i++) {
                GameObject arrows = selfMapControl[i].UI.transform.Find("targetLine").gameObject;
                if (!arrows.activeSelf) {
                    arrows.SetActive(true);
                }
                if (targetMap == null) {
                    arrows.transform.right = MousePosition.position - arrows.transform.position;
                    Vector2 vectorA = selfMapControl[i].UI.GetComponent<RectTransform>().localPosition;
                    Vector2 vectorB = MousePosition.GetComponent<RectTransform>().localPosition;
                    float distance = Vector2.Distance(vectorA, vectorB) - DataConfig.arrowOffset;
                    RectTransform rect = arrows.transform.Find("Line").GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(distance, rect.sizeDelta.y);
                    rect.localPosition = new Vector2(distance / 2, rect.localPosition.y);
                } else {
                    arrows.transform.right = targetMap.UI.transform.position - arrows.transform.position;
                    Vector2 vectorA = selfMapControl[i].UI.GetComponent<RectTransform>().localPosition;
                    Vector2 vectorB = targetMap.UI.GetComponent<RectTransform>().localPosition;
                    float distance = Vector2.Distance(vectorA, vectorB) - DataConfig.arrowOffset;
                    RectTransform rect = arrows.transform.Find("Line").GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(distance, rect.sizeDelta.y);
                    rect.localPosition = new Vector2(distance / 2, rect.localPosition.y);
                }
            }
        }
    }

    public void MapClick(Transform map) {
        MapControl nMap = map.GetComponent<MapControl>();
        // Only the player's bases start a selection, and clicking any other base does nothing.
        if (nMap.mapID == DataConfig.SoldiersType.self) {
            AddSelfMap(nMap);
        }
    }

    public void MapMouseEnter(Transform map) {
        MapControl nMap = map.GetComponent<MapControl>();
        // During a drag, entering another owned base adds it once. Any entered base, owned or not,
        // becomes the target.
        if (selfMapControl.Count > 0 && nMap.mapID == DataConfig.SoldiersType.self) {
            bool isFind = false;
            for (int i = 0; i < selfMapControl.Count; i++) {
                if (selfMapControl[i] == nMap) {
                    isFind = true;
                    break;
                }
            }
            if (!isFind) {
                AddSelfMap(nMap);
            }
        }
        SetTargetMap(nMap);
    }

    public void AddSelfMap(MapControl nMapControy) {
        selfMapControl.Add(nMapControy);
        nMapControy.UI.transform.Find("targetLine/Line").gameObject.SetActive(true);
    }

    public void SetTargetMap(MapControl nMapControy) {
        targetMap = nMapControy;
        nMapControy.UI.transform.Find("targetLine").gameObject.SetActive(true);
    }

    /// <summary>
    /// Dispatch must run before InitData, because InitData empties the selection it reads. The
    /// dispatch uses the recorded target, not the base under the release.
    /// </summary>
    public void MapMouseUp(Transform map) {
        DispatchTroops();
        InitData();
    }

    public void MapMouseExit(Transform map) {
        MapControl nMap = map.GetComponent<MapControl>();
        // Leaving the current target clears it, so a release there sends nothing and the arrows
        // follow the pointer again.
        if (nMap == targetMap) {
            if (targetMap != null) {
                targetMap.UI.transform.Find("targetLine").gameObject.SetActive(false);
            }
            targetMap = null;
        }
    }

    public void DispatchTroops() {
        if (selfMapControl.Count == 0 || targetMap == null) {
            return;
        }
        // The road check uses only the most recently added base that is not the target. Every
        // selected base then sends troops, except a selected base that is also the target.
        int last = selfMapControl.Count - 1;
        // With selection [A, B] and target B, A's road list is checked. With only [B] and target
        // B, B checks its own list.
        if (selfMapControl[last] == targetMap && last > 0) {
            last -= 1;
        }
        MapControl lastMapControl = selfMapControl[last];
        if (isRoad) {
            bool isFind = false;
            for (int i = 0; i < lastMapControl.targeMaps.Count; i++) {
                if (lastMapControl.targeMaps[i] == targetMap.gameObject) {
                    isFind = true;
                    break;
                }
            }
            // In road mode, a missing link cancels the whole dispatch, not just the offending
            // base.
            if (!isFind) {
                Debug.LogError("路径不能攻击这个目标！");
                return;
            }
        } 
        if (targetMap != null && selfMapControl.Count > 0) {
            for (int i = 0; i < selfMapControl.Count; i++) {
                if (targetMap != selfMapControl[i]) {
                    if (isRoad) {
                        selfMapControl[i].DispatchTroops(targetMap, selfMapControl);
                    } else {
                        selfMapControl[i].DispatchTroops(targetMap);
                    }
                }
            }
        }
    }

    /// <summary>
    /// UI panels come from UIControy and live outside this hierarchy, so they are destroyed
    /// explicitly before this object and its child bases.
    /// </summary>
    public void DestroyInit() {
        for (int i = 0; i < allMapControl.Count; i++) {
            Destroy(allMapControl[i].UI);
        }
        Destroy(gameObject);
    }

}
