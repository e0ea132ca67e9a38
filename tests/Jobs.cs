/*
 * Drives the whole game through xUnit facts: most facts restart it with Play.Fresh, steer it with
 * Scene.Run commands, mouse messages and timed Scene.Wait or Host.Frame steps, then check UI
 * objects, base counts, PlayerPrefs and logged lines. The facts share static state such as
 * GameControy.nInstace, DataSave and PlayerPrefs, so each sets up what it needs first. Facts that
 * check saved values restart with keepPrefs so PlayerPrefs written beforehand survive. The
 * in-house advert fact serves three files from a local HttpListener and pumps frames until the
 * game has read them.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using Daldatix.PlayTheBall.Vibration;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing that the game does, driven as the example drives the game.
public class Jobs
{
    /// <summary>
    /// Grid buttons are found by level number under GameStar/Grid; interactable is how a level
    /// shows as open on the home screen.
    /// </summary>
    static bool Open(int level)
    {
        return Scene.UI("GameStar/Grid/" + level).GetComponent<Button>().interactable;
    }

    [Fact]
    public void LevelGridLocksLevelsAboveTheHighestSaved()
    {
        // Clearing prefs and saving max level 3 before a restart that keeps prefs makes the grid
        // get built from that saved value.
        PlayerPrefs.DeleteAll();
        DataSave.SetMaxLeve(3);
        Play.Fresh(keepPrefs: true);
        Transform grid = Scene.UI("GameStar/Grid");
        // The grid has 21 children; the last one, at index 20, is labelled 20.
        Assert.Equal(21, grid.childCount);
        Assert.Equal("20", grid.GetChild(20).Find("Text").GetComponent<Text>().text);
        Assert.True(Open(3));
        Assert.False(Open(4));
        // A locked level ignores the command, so no map is loaded until level 3, which is open, is
        // chosen.
        Scene.Run("level 4");
        Assert.Null(Scene.Map());
        Scene.Run("level 3");
        Assert.Equal(3, GameControy.nInstace.dicLeve);
        Assert.NotNull(Scene.Map());
    }

    [Fact]
    public void StartPlaysTheHighestLevelAndHomeRenumbersTheGrid()
    {
        Play.Fresh();
        DataSave.SetMaxLeve(2);
        // Start loads the highest saved level, here 2, but GameStar stays visible until about a
        // second has passed.
        Scene.Run("start");
        Assert.Equal(2, GameControy.nInstace.dicLeve);
        Assert.True(Scene.UI("GameStar").gameObject.activeSelf);
        Scene.Wait(1.1f);
        Assert.False(Scene.UI("GameStar").gameObject.activeSelf);
        // Raising the saved level while playing and then going home must rebuild the grid with the
        // same 21 children and open level 3.
        DataSave.SetMaxLeve(3);
        Scene.Run("home");
        Assert.True(Scene.UI("GameStar").gameObject.activeSelf);
        Assert.Equal(21, Scene.UI("GameStar/Grid").childCount);
        Assert.True(Open(3));
        // While the home panel is up a drag must leave base 0 unchanged; after level 3 loads and
        // one frame passes, the same drag drops it to 10.
        int before = Play.Base(0).dicNumber;
        Scene.Wait(5);
        Scene.Run("drag 0 1");
        Assert.Equal(before, Play.Base(0).dicNumber);
        Scene.Run("level 3");
        Host.Frame(Scene.frameTime);
        Scene.Run("drag 0 2");
        Assert.Equal(10, Play.Base(0).dicNumber);
    }

    [Fact]
    public void LoadingALevelReplacesTheMapAndItsUIs()
    {
        Play.Fresh();
        Scene.Run("start");
        // The Map UI container holds 5 children on level 1, and still 5 after level 3 loads, so
        // UIs are replaced rather than added.
        Transform mapUIs = Scene.UI("Map");
        Assert.Equal(5, mapUIs.childCount);
        // The help panel and DataConfig.isSuspend are only expected on level 1; loading level 3
        // hides the panel.
        Assert.True(Scene.UI("HelpPanel").gameObject.activeSelf);
        Assert.True(DataConfig.isSuspend);
        Assert.Equal("容量: 100", Play.Base(0).UI.transform.Find("rlTxt").GetComponent<Text>().text);
        Play.Level(3);
        Assert.Equal(1, GameObject.Find("Game/Map").transform.childCount);
        Assert.Equal(5, mapUIs.childCount);
        Assert.False(Scene.UI("HelpPanel").gameObject.activeSelf);
        Assert.Equal("产速: X 2", Play.Base(1).UI.transform.Find("sxTxt").GetComponent<Text>().text);
        Assert.True(Play.Logged("Umeng: StartLevel 3"));
        Play.Level(4);
        Assert.True(Play.Base(3).UI.transform.Find("Roads/0").gameObject.activeSelf);
        // Level 21 is past the last grid entry, so TGPanel shows and dicLeve stays at the level
        // already loaded, 4.
        GameControy.nInstace.LoadLeve(21);
        Assert.True(Scene.UI("TGPanel").gameObject.activeSelf);
        Assert.Equal(4, GameControy.nInstace.dicLeve);
    }

    [Fact]
    public void OwnedBasesGrowToCapacityAndShrinkAboveIt()
    {
        Play.Fresh();
        Scene.Run("start");
        // Base 2's sbNumber is set to 1 before time runs, so after 4.1 seconds it holds 1 while
        // base 0 reaches 22 and neutral base 1 stays at 0.
        Play.Base(2).sbNumber = 1;
        Scene.Wait(4.1f);
        Assert.Equal(22, Play.Base(0).dicNumber);
        Assert.Equal("22", Play.Base(0).UI.transform.Find("dicTxt").GetComponent<Text>().text);
        Assert.Equal(0, Play.Base(1).dicNumber);
        Assert.Equal(1, Play.Base(2).dicNumber);
    }

    [Fact]
    public void DragSendsHalfAndPointsTheArrows()
    {
        Play.Fresh();
        Scene.Run("start");
        GameObject own = Play.Base(0).gameObject;
        // The messages go in the order a real press makes: enter, down, then exit as the pointer
        // leaves the base.
        own.SendMessage("OnMouseEnter");
        own.SendMessage("OnMouseDown");
        own.SendMessage("OnMouseExit");
        Input.mousePosition = new Vector3(100, 600, 0);
        Scene.Wait(0.1f);
        RectTransform line = (RectTransform)Play.Base(0).UI.transform.Find("targetLine/Line");
        Assert.True(line.gameObject.activeInHierarchy);
        // UI positions are measured from the centre of a 1280 by 720 screen, so pointer (100, 600)
        // is (-540, 240) in UI space.
        float toPointer = Vector2.Distance(Play.Base(0).UI.transform.localPosition, new Vector2(100 - 640, 600 - 360));
        // The arrow line is the distance to the pointer shortened by DataConfig.arrowOffset, to
        // three decimals.
        Assert.Equal(toPointer - DataConfig.arrowOffset, line.sizeDelta.x, 3);
        // Hovering another base snaps the line to that base instead of the pointer.
        Play.Base(2).gameObject.SendMessage("OnMouseEnter");
        Host.Frame(Scene.frameTime);
        float toTarget = Vector2.Distance(Play.Base(0).UI.transform.localPosition, Play.Base(2).UI.transform.localPosition);
        Assert.Equal(toTarget - DataConfig.arrowOffset, line.sizeDelta.x, 3);
        // Releasing sends the soldiers: base 0 drops to 10 and the line is hidden.
        own.SendMessage("OnMouseUp");
        Host.Frame(Scene.frameTime);
        Assert.Equal(10, Play.Base(0).dicNumber);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void SoldiersMarchAndCapture()
    {
        Play.Fresh();
        Scene.Run("start");
        Scene.Drag(0, 2);
        // Base 0 keeps a pool of 5 soldier objects under soldier/self; one becomes active when the
        // drag sends troops.
        Transform pool = Play.Base(0).transform.Find("soldier/self");
        Assert.Equal(5, pool.childCount);
        Assert.True(pool.GetChild(0).gameObject.activeSelf);
        // After 4 seconds the march is over: base 2 is owned by self with 1 to 10 soldiers, its
        // flag sprite has full red, the pooled soldier is inactive again and a light haptic was
        // logged.
        Scene.Wait(4);
        Assert.Equal(DataConfig.SoldiersType.self, Play.Base(2).mapID);
        Assert.InRange(Play.Base(2).dicNumber, 1, 10);
        Assert.Equal(1f, Play.Base(2).transform.Find("SelfQZ").GetComponent<SpriteRenderer>().color.r);
        Assert.False(pool.GetChild(0).gameObject.activeSelf);
        Assert.True(Play.Logged("Haptic: LightImpact"));
    }

    [Fact]
    public void RivalsAttackOnTheirOwn()
    {
        Play.Fresh();
        Scene.Run("start");
        // A JudProbability of 100 makes base 2's AI attack at its first check, so within 5.1
        // seconds it logs its target, fills its ID2 pool and drops from 5 to 3.
        Play.Base(2).GetComponent<SoldierAI>().JudProbability = 100;
        Scene.Wait(5.1f);
        Assert.True(Play.Logged("攻击目标:"));
        Assert.True(Play.Base(2).transform.Find("soldier/ID2").childCount > 0);
        Assert.Equal(5 - 2, Play.Base(2).dicNumber);
    }

    [Fact]
    public void CapturingEverythingWinsAndLosingEverythingLoses()
    {
        Play.Fresh();
        Scene.Run("start");
        // Capturing bases 2, 3 and 1 in this order with 4 seconds each wins level 1, which plays
        // the win sound, logs the finish and saves 2 as the highest level.
        foreach (int target in new[] { 2, 3, 1 })
        {
            Scene.Drag(0, target);
            Scene.Wait(4);
        }
        Assert.True(Scene.UI("GamePass").gameObject.activeSelf);
        Assert.True(Play.Logged("AudioSource.Play: win"));
        Assert.True(Play.Logged("Umeng: FinishLevel 1"));
        Assert.Equal(2, DataSave.GetMaxLeve());

        Play.Fresh();
        Play.Level(2);
        // An attack of 100 ID2 soldiers takes the player's only base, which ends level 2 with the
        // lose sound and an interstitial.
        Play.Base(0).UnderAttack(100, DataConfig.SoldiersType.ID2);
        Assert.True(Scene.UI("GameOver").gameObject.activeSelf);
        Assert.True(Play.Logged("AudioSource.Play: lose"));
        Assert.True(Play.Logged("Admob: interstitial shown"));
    }

    [Fact]
    public void NextAndReplayLoadTheLevelAndHideThePanel()
    {
        Play.Fresh();
        Scene.Run("start");
        // Play.Win is used here instead of marching, so the following checks concern only the pass
        // panel and its buttons.
        Play.Win();
        Scene.Run("next");
        Assert.Equal(2, GameControy.nInstace.dicLeve);
        Scene.Wait(1.1f);
        Assert.False(Scene.UI("GamePass").gameObject.activeSelf);
        Scene.Run("home");
        Assert.True(Open(2));
        Assert.False(Open(3));
        // Winning once must log exactly one FinishLevel event, even after moving on to the next
        // level and going home.
        Assert.Equal(1, Play.Count("Umeng: FinishLevel"));

        // Losing base 0 and choosing replay reloads level 2 with base 0 owned by self again; the
        // GameOver panel hides after about a second.
        Play.Base(0).UnderAttack(100, DataConfig.SoldiersType.ID2);
        Scene.Run("replay");
        Assert.Equal(2, GameControy.nInstace.dicLeve);
        Assert.Equal(DataConfig.SoldiersType.self, Play.Base(0).mapID);
        Scene.Wait(1.1f);
        Assert.False(Scene.UI("GameOver").gameObject.activeSelf);
    }

    [Fact]
    public void SoundAndMusicSwitchesAreKept()
    {
        Play.Fresh();
        // Background music starts looping as soon as the game starts.
        Assert.True(Play.Logged("AudioSource.Play: bg looping"));
        Scene.Run("sound off");
        Scene.Run("music off");
        // Turning sound off saves 0 under Sound, swaps the two sound buttons and mutes the
        // SoundControl source.
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(Scene.UI("PlayerSoundBtn").gameObject.activeSelf);
        Assert.False(Scene.UI("CleanSoundBtn").gameObject.activeSelf);
        Assert.Equal(0f, SoundControl.nInstace.GetComponent<AudioSource>().volume);
        // After a restart that keeps prefs, the source is still muted and the music button state
        // is restored too.
        Play.Fresh(keepPrefs: true);
        Assert.Equal(0f, SoundControl.nInstace.GetComponent<AudioSource>().volume);
        Assert.False(Scene.UI("CleanMusicBtn").gameObject.activeSelf);
        Scene.Run("sound on");
        Assert.Equal(1f, SoundControl.nInstace.GetComponent<AudioSource>().volume);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
    }

    [Fact]
    public void InHouseAdvertIsReadShownAndOpened()
    {
        HttpListener server = null;
        string root = null;
        // Ports from 41000 up are tried until one starts; a busy port throws
        // HttpListenerException, which resets server so the loop tries the next.
        for (int port = 41000; server == null; port++)
        {
            try
            {
                root = "http://127.0.0.1:" + port + "/";
                server = new HttpListener();
                server.Prefixes.Add(root);
                server.Start();
            }
            catch (HttpListenerException)
            {
                server = null;
            }
        }
        // Bytes 19 and 23 are the low bytes of the big-endian width and height in a PNG IHDR
        // header, so the image reads as 40 by 30; the width is checked once the advert data has
        // arrived.
        byte[] png = new byte[24];
        Encoding.ASCII.GetBytes("\u0089PNG").CopyTo(png, 0);
        png[19] = 40;
        png[23] = 30;
        // ADShow points at ADList, which points at the image, so the game fetches all three in
        // that chain.
        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
        {
            ["/ADShow.txt"] = Encoding.UTF8.GetBytes("{\"allClose\":0,\"data\":[{\"id\":1443975329,\"isClose\":1,\"Proportion\":100,\"dataUrl\":\"" + root + "ADList.txt\"}]}"),
            ["/ADList.txt"] = Encoding.UTF8.GetBytes("{\"data\":[{\"id\":\"77\",\"imgUrl\":\"" + root + "a.png\",\"introduce\":\"Play it\"}]}"),
            ["/a.png"] = png,
        };
        System.Threading.Tasks.Task.Run(() =>
        {
            // The server answers three requests, one for each file, choosing the body by request
            // path.
            for (int i = 0; i < 3; i++)
            {
                HttpListenerContext c = server.GetContext();
                byte[] body = files[c.Request.Url.AbsolutePath];
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        });
        Play.Fresh(root + "ADShow.txt");
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        // Frames are pumped with short sleeps for up to 5 seconds until the loader has stored an
        // advert.
        while (GameADControy.dataList.Count == 0 && clock.ElapsedMilliseconds < 5000)
        {
            Host.Frame(Scene.frameTime);
            System.Threading.Thread.Sleep(5);
        }
        server.Stop();
        Assert.Equal(40, GameADControy.dataList[0].img.texture.width);
        Assert.Equal("Play it", GameADControy.dataList[0].name);
        Assert.True(GameADControy.nInstace.ISRead());

        // Winning level 2 with an advert loaded shows SelfADPanel with its introduce text; opening
        // it builds a store link from id 77 and hides the panel.
        Play.Level(2);
        Play.Win();
        Assert.True(Scene.UI("SelfADPanel").gameObject.activeSelf);
        Assert.Equal("Play it", Scene.UI("SelfADPanel/GameBtn/Text").GetComponent<Text>().text);
        Assert.True(Play.Logged("Umeng: Event ShowSelfAD"));
        Scene.Run("ad open");
        Assert.False(Scene.UI("SelfADPanel").gameObject.activeSelf);
        Assert.True(Play.Logged("Application.OpenURL: https://itunes.apple.com/cn/app/id77"));
        Assert.True(Play.Logged("Umeng: Event ClickSelfAD"));
    }

    [Fact]
    public void AdmobAdvertsLoadShowAndCallBackOnce()
    {
        Play.Fresh();
        List<AdmobType> calls = new List<AdmobType>();
        CallAdmob ads = CallAdmob.Instance;
        Assert.True(ads.isRewardedVideoReady());
        // The callback is registered again before each show, and each show must report its own
        // advert type once.
        ads.SetCallback(t => calls.Add(t));
        Assert.True(ads.showRewardedVideo());
        Assert.Equal(new[] { AdmobType.RewardedVideo }, calls);
        Assert.True(ads.isRewardedVideoReady());
        ads.SetCallback(t => calls.Add(t));
        Assert.True(ads.showInterstitial());
        Assert.Equal(AdmobType.Interstitial, calls[1]);
        Assert.True(ads.isInterstitialReady());
        // Banner show calls are followed by hideBannerRelative, which must log removal of
        // defaultBanner.
        ads.showBannerRelative(320, 50, admob.AdPosition.BOTTOM_CENTER);
        ads.showNativeBannerRelative(320, 100, admob.AdPosition.TOP_CENTER);
        ads.hideBannerRelative();
        Assert.True(Play.Logged("Admob: banner defaultBanner removed"));
        // With remove-ads saved as true, interstitials must no longer show.
        DataSave.SetIsRemoveAD(true);
        Assert.False(ads.showInterstitial());
    }

    [Fact]
    public void GdtAdvertsGoThroughTheAndroidActivity()
    {
        // On the Android platform GDT adverts and vibration go to the Android activity, which the
        // log records by method name.
        Play.Fresh(platform: RuntimePlatform.Android);
        CallGDT gdt = CallGDT.Instance;
        Assert.True(gdt.IsHaveCP());
        List<GDTType> calls = new List<GDTType>();
        gdt.SetCallback(t => calls.Add(t));
        gdt.ShowCP();
        Assert.Equal(new[] { GDTType.Interstitial }, calls);
        Assert.True(gdt.IsHaveCP());
        gdt.ShowBanner();
        gdt.HideBanner();
        gdt.SetVibrator("50");
        Assert.True(Play.Logged("Android activity: hideBannerAd()"));
        Assert.True(Play.Logged("Android activity: SetVibrator(50)"));
    }

    [Fact]
    public void HapticsOnlyWhileVibrateIsOn()
    {
        Play.Fresh();
        // Impact stays silent until vibrate is switched on.
        VibrationController.instance.Impact();
        Assert.False(Play.Logged("Haptic"));
        VibrationController.instance.vibrate = true;
        VibrationController.instance.Impact();
        Assert.True(Play.Logged("Haptic: LightImpact"));
    }

    [Fact]
    public void PauseResumeAndQuitAreReported()
    {
        Play.Fresh();
        Scene.Run("pause");
        Scene.Run("resume");
        Host.SendToAll("OnApplicationQuit");
        // The three Umeng lifecycle lines must appear in this order: pause, resume, then kill on
        // quit.
        Assert.Equal(new[] { "Umeng: onPause", "Umeng: onResume", "Umeng: onKillProcess" }, Host.log.FindAll(l => l.StartsWith("Umeng: on")));
    }

    [Fact]
    public void MarkersFollowThePointer()
    {
        Play.Fresh();
        Scene.Run("start");
        Transform marker = ClickControl.nInstace.transform;
        Vector3 at = Camera.main.WorldToScreenPoint(Play.Base(2).transform.position);
        Input.mousePosition = at;
        // A MouseDown event at base 2's screen point moves the marker onto the base, and
        // MousePosition sits at screen x minus 640.
        Host.Frame(Scene.frameTime, new Event { type = EventType.MouseDown });
        Assert.Equal(Play.Base(2).transform.position.x, marker.position.x, 3);
        Assert.Equal(Play.Base(2).transform.position.y, marker.position.y, 3);
        Assert.Equal(at.x - 640, Scene.UI("MousePosition").localPosition.x, 3);
        // MouseUp hides the marker sprite and clears isClick.
        Host.Frame(Scene.frameTime, new Event { type = EventType.MouseUp });
        Assert.False(ClickControl.nInstace.GetComponent<SpriteRenderer>().enabled);
        Assert.False(ClickControl.nInstace.isClick);
    }

    [Fact]
    public void DecorationsTurnAndAnimate()
    {
        Play.Fresh();
        Transform anima = GameObject.Find("Main Camera/Anima").transform;
        AnimaControy flag = anima.Find("Flag").GetComponent<AnimaControy>();
        List<Sprite> shown = new List<Sprite>();
        for (int i = 0; i < 20; i++)
        {
            // Twenty frames here and the rotation expected at 21 frame times mean one frame had
            // already passed when the game started; Sun turns 5 and Cloud 10 degrees per second.
            Host.Frame(Scene.frameTime);
            Sprite s = flag.GetComponent<SpriteRenderer>().sprite;
            if (shown.Count == 0 || shown[shown.Count - 1] != s)
            {
                shown.Add(s);
            }
        }
        Assert.Equal(5 * 21 * Scene.frameTime, anima.Find("Sun").localEulerAngles.z, 3);
        Assert.Equal(10 * 21 * Scene.frameTime, anima.Find("Cloud").localEulerAngles.z, 3);
        // The flag must step through its sprites 0, 1, 2 and wrap back to 0.
        Assert.Equal(new[] { flag.nSprite[0], flag.nSprite[1], flag.nSprite[2], flag.nSprite[0] }, shown.GetRange(1, 4));
    }

    [Fact]
    public void SavedDataKeepsTheHighestLevelGoldAndRemoveAds()
    {
        PlayerPrefs.DeleteAll();
        // With no saved prefs the highest level is 1; saving 3 after 5 keeps 5, so it only ever
        // rises.
        Assert.Equal(1, DataSave.GetMaxLeve());
        DataSave.SetMaxLeve(5);
        DataSave.SetMaxLeve(3);
        Assert.Equal(5, DataSave.GetMaxLeve());
        DataSave.SetGoldNumber(7);
        Assert.Equal(7, DataSave.GetGoldNumber());
        DataSave.SetIsRemoveAD(false);
        Assert.False(DataSave.GetIsRemoveAD());
        DataSave.SetIsRemoveAD(true);
        Assert.True(DataSave.GetIsRemoveAD());
    }

    [Fact]
    public void JsonIsParsed()
    {
        Umeng.JSONNode node = Umeng.JSON.Parse("{\"a\": [1, {\"b\": \"x\"}]}");
        Assert.Equal("x", node["a"][1]["b"].Value);
        // Numbers in parsed JSON are read back as strings through Value.
        Assert.Equal("1", node["a"][0].Value);
    }
}
