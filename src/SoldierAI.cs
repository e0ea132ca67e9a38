/*
 * Computer opponent attached to a base beside its MapControl. For a base held by a non-player
 * side, every JudTime seconds it may pick a target by weighted random choice and send half its
 * garrison through MapControl.DispatchTroops. Weights combine DataConfig factors for garrison,
 * upgrades, defense and nearness. When one side far outweighs the runner-up, the AI targets that
 * side's bases and the neutral ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SoldierAI : MonoBehaviour {

    public float JudTime = 5f;
    /// <summary>
    /// Acts when a roll from 0 to 99 is at most this, so 50 acts on 51 of 100 rolls.
    /// </summary>
    public int JudProbability = 50;
    MapControl dicMapControl;
    float aiTime;
    /// <summary>
    /// Distance rank of every other base, computed on the first decision and kept afterwards. The
    /// nearest base gets the highest rank.
    /// </summary>
    Dictionary<MapControl, float> distanceMap = new Dictionary<MapControl, float>();

    private void Awake() {
        dicMapControl = transform.GetComponent<MapControl>();
    }

    // Update is called once per frame
    void Update () {
        if (!DataConfig.isSuspend) {
            return;
        }
        if (dicMapControl.mapID == DataConfig.SoldiersType.NULL) {
            // Neutral and player bases keep their timer at zero, so a newly captured AI base waits
            // a full JudTime.
            aiTime = 0f;
            return;
        }
        if (dicMapControl.mapID == DataConfig.SoldiersType.self) {
            aiTime = 0f;
            return;
        }
        aiTime += Time.deltaTime;
        if (aiTime > JudTime) {
            aiTime = 0f;
            AttackAI();
        }
    }

    public void AttackAI() {
        int nRandom = Random.Range(0, 100);
        if (nRandom > JudProbability) {
            return;
        }
        List<MapControl> allMap = OperationControl.nInstace.allMapControl;

        float mapN;
        float totalN = 0f;

        Dictionary<DataConfig.SoldiersType, int> allCampCount = new Dictionary<DataConfig.SoldiersType, int>();
        List<MapControl> nullList = new List<MapControl>();
        if (distanceMap.Count == 0) {
            Dictionary<MapControl, float> nDistanceMap = new Dictionary<MapControl, float>();
            for (int i = 0; i < allMap.Count; i++) {
                if (dicMapControl != allMap[i]) {
                    float distance = Vector3.Distance(transform.position, allMap[i].transform.position);
                    nDistanceMap[allMap[i]] = distance;
                }
            }
            nDistanceMap = nDistanceMap.OrderBy(temp => temp.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
            int count = 0;
            foreach (KeyValuePair<MapControl, float> kvp in nDistanceMap) {
                // With four other bases, the nearest scores 4 and the farthest 1.
                distanceMap.Add(kvp.Key, nDistanceMap.Count - count);
                count += 1;
            }
        }
        Dictionary<MapControl, int> mapAllN = new Dictionary<MapControl, int>();
        for (int i = 0; i < allMap.Count; i++) {
            mapN = 0f;
            totalN = 0f;
            if (allMap[i].mapID == DataConfig.SoldiersType.NULL) {
                nullList.Add(allMap[i]);
                totalN += DataConfig.nullMap;
            } else {
                //进攻方容量AI权重
                mapN = DataConfig.numberSoldiers - DataConfig.GetNumberSoldiers(allMap[i].dicNumber + allMap[i].nSoldierControy.Count);
                totalN += mapN;
            }
            int effNumber = 0;
            if (allMap[i].attackSpeed > 1) {
                //行军速度AI权重
                totalN += DataConfig.attackSpeed * allMap[i].attackSpeed;
                effNumber += 1;
            }
            if (allMap[i].sbNumber > DataConfig.MinSoldier) {
                //溢出AI权重
                totalN += DataConfig.sbNumber * allMap[i].sbNumber;
                effNumber += 1;
            }
            if (allMap[i].scSpeed > 1) {
                //产速1AI权重
                totalN += DataConfig.scSpeedNumber * allMap[i].scSpeed;
                effNumber += 1;
            }
            //防御AI权重
            totalN += DataConfig.defenseNumber * allMap[i].defense;
            // The running base has no distance entry and skips this term.
            if (dicMapControl != allMap[i]) {
                //距离AI权重
                totalN += distanceMap[allMap[i]] * DataConfig.distanceMap;
            }

            mapAllN[allMap[i]] = (int)totalN;
            // Side strength is the sum of its bases' weights minus twice each base's garrison
            // term. Neutral bases form no side.
            if (allCampCount.ContainsKey(allMap[i].mapID)) {
                if (allMap[i].mapID != DataConfig.SoldiersType.NULL) {
                    allCampCount[allMap[i].mapID] += mapAllN[allMap[i]] - (int)(mapN * 2);
                }
            } else {
                if (allMap[i].mapID != DataConfig.SoldiersType.NULL) {
                    allCampCount[allMap[i].mapID] = mapAllN[allMap[i]] - (int)(mapN * 2);
                }
            }
        }

        MapControl dicitem = null;
        int totalWeight = 0;

        Dictionary<MapControl, int> selfAttack = new Dictionary<MapControl, int>();
        // Only with more than two owning sides. If the strongest side is not this base's own and
        // its strength divided by the runner-up's reaches DataConfig.numberDisparity (300 against
        // 100 gives 3), the candidates are the strongest side's bases plus neutral ones.
        if (allCampCount.Count > 2) {
            allCampCount = allCampCount.OrderByDescending(p => p.Value).ToDictionary(p => p.Key, o => o.Value);
            int maxValue = 0;
            DataConfig.SoldiersType maxKey = DataConfig.SoldiersType.NULL;
            int twoValue = 0;
            int campIndex = 0;
            foreach (KeyValuePair<DataConfig.SoldiersType, int> kvp in allCampCount) {
                if (campIndex == 0) {
                    maxKey = kvp.Key;
                    maxValue = kvp.Value;
                } else if (campIndex == 1) {
                    twoValue = kvp.Value;
                }
                campIndex += 1;
            }
            if (maxKey != dicMapControl.mapID) {
                float totalBL = (float)maxValue / twoValue;
                Debug.Log("最强大的势力是:" + maxKey);
                if (totalBL >= DataConfig.numberDisparity) {
                    foreach (KeyValuePair<MapControl, int> kvp in mapAllN) {
                        if (kvp.Key.mapID == maxKey) {
                            selfAttack[kvp.Key] = kvp.Value;
                        } else if (kvp.Key.mapID == DataConfig.SoldiersType.NULL) {
                            selfAttack[kvp.Key] = kvp.Value;
                        }
                    }
                }
            }
        } 
        // Otherwise every base not on this side is a candidate.
        if (selfAttack.Count < 1) {
            foreach (KeyValuePair<MapControl, int> kvp in mapAllN) {
                if (kvp.Key.mapID != dicMapControl.mapID) {
                    selfAttack[kvp.Key] = kvp.Value;
                }
            }
        }

        foreach (KeyValuePair<MapControl, int> kvp in selfAttack) {
            totalWeight += kvp.Value;
        }
        // Rolls from 1 to totalWeight. Each candidate owns the range above the previous total up
        // to its own, so weights 5 and 3 give rolls 1 to 5 to the first and 6 to 8 to the second.
        // A zero weight is never picked.
        int dicRandomCout = Random.Range(1, totalWeight + 1);
        int dicAll = 0;
        foreach (KeyValuePair<MapControl, int> kvp in selfAttack) {
            int rangeMin = dicAll;
            dicAll += kvp.Value;
            if (dicRandomCout > rangeMin && dicRandomCout <= dicAll) {
                dicitem = kvp.Key;
                break;
            }
        }
        if (dicitem == null) {
            Debug.LogError("~~~~NULL~~NULL~~NULL~~NULL  ");
        } else {
            Debug.Log("攻击目标:" + dicitem.mapID );
        }

        if (dicitem != null) {
            dicMapControl.DispatchTroops(dicitem);
        }

    }
}
