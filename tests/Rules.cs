/*
 * xUnit tests for base troop counts, captures, end-of-game panels, roads, soldier pools, rival AI
 * targeting and adverts. Each test first calls Play.Fresh, which resets prefs, advert data and the
 * random seed and rebuilds the scene. The tests then drive the game through Scene.Run, Scene.Drag,
 * Scene.Wait and direct calls on MapControl. They check the results on base fields, UI panels and
 * the Host log.
 */
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the game's features rest on.
public class Rules
{
    const DataConfig.SoldiersType self = DataConfig.SoldiersType.self;
    const DataConfig.SoldiersType ID2 = DataConfig.SoldiersType.ID2;
    const DataConfig.SoldiersType ID3 = DataConfig.SoldiersType.ID3;

    /// <summary>
    /// Reads activeSelf, so it reports the panel's own active flag even if a parent object is
    /// inactive.
    /// </summary>
    static bool Showing(string panel)
    {
        return Scene.UI(panel).gameObject.activeSelf;
    }

    [Fact]
    public void DispatchSendsHalfRoundedDownAndKeepsTheRest()
    {
        Play.Fresh();
        Scene.Run("start");
        MapControl own = Play.Base(0);
        // Each row is a starting count and the count left afterwards: 7 keeps 4 after sending 3, 8
        // keeps 4 after sending 4, and 1 keeps 1 after sending none.
        int[,] cases = { { 7, 4 }, { 8, 4 }, { 1, 1 } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            own.dicNumber = cases[i, 0];
            own.DispatchTroops(Play.Base(2));
            Assert.Equal(cases[i, 1], own.dicNumber);
        }
        // Only the first two dispatches add soldiers, 3 and 4, because sending half of 1 rounds
        // down to zero.
        Assert.Equal(3 + 4, own.nSoldierControy.Count);
    }

    [Fact]
    public void UnderAttackReinforcesLosesAndCaptures()
    {
        Play.Fresh();
        Scene.Run("start");
        MapControl b = Play.Base(2);
        b.dicNumber = 5;
        // Base 2 gains 3 from an attack by ID2, so an attack by its own owner acts as
        // reinforcement: 5 becomes 8.
        b.UnderAttack(3, ID2);
        Assert.Equal(8, b.dicNumber);
        b.UnderAttack(3, self);
        Assert.Equal((ID2, 5), (b.mapID, b.dicNumber));
        // Eight attackers against 5 defenders capture the base, and 3 remain.
        b.UnderAttack(8, self);
        Assert.Equal((self, 3), (b.mapID, b.dicNumber));
        Assert.Equal(new Color(1, 0, 0, 1), b.transform.Find("SelfQZ").GetComponent<SpriteRenderer>().color);
        // Three against 3 leaves zero, and the tie still passes the base to the attacker.
        b.UnderAttack(3, ID3);
        Assert.Equal((ID3, 0), (b.mapID, b.dicNumber));
        Assert.True(Play.Logged("Haptic: MediumImpact"));
    }

    [Fact]
    public void GameEndsOnlyWhenTheSoldiersHaveArrived()
    {
        Play.Fresh();
        Scene.Run("start");
        // Puts soldiers on the road before Win takes every other base, so GamePass must wait until
        // they arrive.
        Play.Base(2).DispatchTroops(Play.Base(0));
        Play.Win();
        Assert.False(Showing("GamePass"));
        Scene.Wait(5);
        Assert.True(Showing("GamePass"));

        Play.Fresh();
        Scene.Run("start");
        // The count of 100 stops the dispatched troops from capturing base 2, so the loss of base
        // 0 alone decides the game, and GameOver still waits for the soldiers.
        Play.Base(2).dicNumber = 100;
        Play.Base(0).DispatchTroops(Play.Base(2));
        Play.Base(0).UnderAttack(100, ID3);
        Assert.False(Showing("GameOver"));
        Scene.Wait(5);
        Assert.True(Showing("GameOver"));
    }

    [Fact]
    public void RoadsRefuseUnjoinedTargetsAndTheTargetDoesNotSendToItself()
    {
        Play.Fresh();
        Play.Level(2);
        // On level 2, base 2 is not joined by a road to base 0, so no troops leave and the refusal
        // is logged.
        Scene.Drag(0, 2);
        Assert.Equal(20, Play.Base(0).dicNumber);
        Assert.True(Play.Logged("路径不能攻击这个目标"));
        Scene.Drag(0, 1);
        Assert.Equal(10, Play.Base(0).dicNumber);
        // Base 1 is captured so the next drag sends to an owned base, which still sends half: 10
        // becomes 5.
        Play.Base(1).UnderAttack(1000, self);
        Scene.Drag(0, 1);
        Assert.Equal(5, Play.Base(0).dicNumber);

        Play.Fresh();
        Scene.Run("start");
        Play.Base(3).UnderAttack(1000, self);
        Play.Base(3).dicNumber = 8;
        // This drag goes from base 0 through base 3 and back to base 0. Base 3 sends half of 8 and
        // keeps 4, while base 0 keeps all 20 instead of sending to itself.
        Scene.Drag(0, 3, 0);
        Assert.Equal(20, Play.Base(0).dicNumber);
        Assert.Equal(4, Play.Base(3).dicNumber);
    }

    [Fact]
    public void SpawnersSplitLargeWavesAndReuseIdleSoldiers()
    {
        Play.Fresh();
        Scene.Run("start");
        Play.Base(0).dicNumber = 24;
        Play.Base(0).DispatchTroops(Play.Base(1));
        Scene.Wait(3);
        Assert.Equal((self, 12), (Play.Base(1).mapID, Play.Base(1).dicNumber));
        Transform pool = Play.Base(0).transform.Find("soldier/self");
        // A wave of 12 leaves only 5 soldier objects in the pool.
        Assert.Equal(5, pool.childCount);
        Play.Base(0).dicNumber = 6;
        Play.Base(0).DispatchTroops(Play.Base(1));
        // The next wave of 3 reuses idle pool objects, so the pool does not grow.
        Assert.Equal(5, pool.childCount);
        Assert.Equal(3, Play.Base(0).nSoldierControy.Count);
    }

    /// <summary>
    /// Counts only the log lines added by these AttackAI calls, by taking the count from before the
    /// calls away from the count after them.
    /// </summary>
    static int Attacks(SoldierAI ai, string target, int times)
    {
        int before = Play.Count("攻击目标:" + target);
        for (int i = 0; i < times; i++)
        {
            ai.AttackAI();
        }
        return Play.Count("攻击目标:" + target) - before;
    }

    [Fact]
    public void RivalAIPicksTargetsByTheirOwnScores()
    {
        Play.Fresh();
        Scene.Run("start");
        // Even with JudProbability at 100, bases 0 and 1 send nothing within 5.5 seconds.
        Play.Base(0).GetComponent<SoldierAI>().JudProbability = 100;
        Play.Base(1).GetComponent<SoldierAI>().JudProbability = 100;
        Scene.Wait(5.5f);
        Assert.Empty(Play.Base(0).nSoldierControy);
        Assert.Empty(Play.Base(1).nSoldierControy);

        SoldierAI ai = Play.Base(2).GetComponent<SoldierAI>();
        ai.JudProbability = 100;
        // With base 3 held by ID3 at defense 10, base 2 never targets the player in 30 tries and
        // names ID3 the strongest.
        Play.Base(3).defense = 10;
        Assert.Equal(0, Attacks(ai, "self", 30));
        Assert.True(Play.Logged("最强大的势力是:ID3"));

        // Once base 3 belongs to ID2, the AI never targets its own faction.
        Play.Base(3).mapID = ID2;
        Assert.Equal(0, Attacks(ai, "ID2", 30));

        // Two neutral bases score 39 and 40, the rival ID3 base 20.
        Play.Base(0).mapID = DataConfig.SoldiersType.NULL;
        Play.Base(3).mapID = ID3;
        Play.Base(3).defense = 1;
        // If picks are weighted by score, ID3 is expected about 300 × 20 / 99 ≈ 61 times, and the
        // range allows for the seeded randomness.
        Assert.InRange(Attacks(ai, "ID3", 300), 30, 90);
    }

    [Fact]
    public void AdvertConfigIsReadOnlyForThisGameWhenSwitchedOn()
    {
        Play.Fresh();
        GameADControy ad = GameADControy.nInstace;
        string entry = "{\"id\":1443975329,\"isClose\":1,\"Proportion\":40,\"dataUrl\":\"http://127.0.0.1:9/x\"}";
        // Each of these is rejected: allClose set to 1, an entry with isClose 0, an entry with a
        // different id, an entry with no dataUrl, or no allClose key at all.
        string[] ignored =
        {
            "{\"allClose\":1,\"data\":[" + entry + "]}",
            "{\"allClose\":0,\"data\":[" + entry.Replace("\"isClose\":1", "\"isClose\":0") + "]}",
            "{\"allClose\":0,\"data\":[" + entry.Replace("1443975329", "5") + "]}",
            "{\"allClose\":0,\"data\":[" + entry.Replace(",\"dataUrl\":\"http://127.0.0.1:9/x\"", "") + "]}",
            "{\"data\":[" + entry + "]}",
        };
        foreach (string config in ignored)
        {
            ad.JXInitData(config);
            Assert.Equal(0, ad.Proportion);
        }
        // Only allClose 0 with a matching, open entry that has a dataUrl sets Proportion.
        ad.JXInitData("{\"allClose\":0,\"data\":[" + entry + "]}");
        Assert.Equal(40, ad.Proportion);
        Assert.False(ad.ISRead());
    }

    [Fact]
    public void AdvertsAfterAGameOnlyFromLevelTwoOffAndroidWithoutRemoveAds()
    {
        Play.Fresh();
        Scene.Run("start");
        // Winning the first level shows no interstitial, but winning the next level does.
        Play.Win();
        Assert.False(Play.Logged("interstitial shown"));
        Scene.Run("next");
        Host.Frame(Scene.frameTime);
        Play.Win();
        Assert.True(Play.Logged("interstitial shown"));

        // On Android, losing level 2 shows GameOver without the interstitial that the other
        // platform logs.
        Play.Fresh(platform: RuntimePlatform.Android);
        Play.Level(2);
        Play.Base(0).UnderAttack(100, ID2);
        Assert.True(Showing("GameOver"));
        Assert.False(Play.Logged("interstitial shown"));

        Play.Fresh();
        // With the remove-ads flag saved, losing level 2 shows no interstitial.
        DataSave.SetIsRemoveAD(true);
        Play.Level(2);
        Play.Base(0).UnderAttack(100, ID2);
        Assert.True(Showing("GameOver"));
        Assert.False(Play.Logged("interstitial shown"));
    }

    [Fact]
    public void GdtDoesNothingOffAndroidButTheBanner()
    {
        Play.Fresh();
        // Off Android, IsHaveCP is false and SetVibrator neither vibrates nor loads anything.
        Assert.False(CallGDT.Instance.IsHaveCP());
        CallGDT.Instance.SetVibrator("50");
        Assert.False(Play.Logged("SetVibrator"));
        Assert.False(Play.Logged("LoadCP"));
    }
}
