/*
 * Builds a playable scene out of code objects, runs it frame by frame and reads its state back as
 * text. Build must come first: it resets the host and creates every parentless object switched off
 * through Make. It then registers the spawner tree and one map per level as prefabs, and only
 * after that switches the scene roots on, so no Awake runs before all objects and prefabs exist.
 * Run maps each typed command to a guarded button press, a drag across bases, a wait or an
 * application message, and follows most of them with one frame of frameTime. State reads the
 * newest map under Game/Map and the canvas panels, the same paths that Run's presses go through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Daldatix.PlayTheBall.Vibration;

/// <summary>
/// Unity's part: builds the scene and the prefabs in code, runs the frames and turns typed commands
/// into the clicks, touches and messages that Unity would deliver. The game's rules stay in src/.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Length of every simulated frame in seconds; Wait converts seconds into a count of these
    /// frames.
    /// </summary>
    public const float frameTime = 0.05f;
    /// <summary>
    /// Every parentless object made by Make, in creation order; Build copies it before making the
    /// prefabs, so only scene objects get switched on.
    /// </summary>
    static List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// A parentless object is switched off at once and kept in roots, so the components added below
    /// get no Awake yet. A child is reparented and then put at its parent's origin, because
    /// SetParent alone keeps the new object's world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool rect = false, params System.Type[] components)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
        }
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// Switches the object off and hands it back, so it can wrap a Make call inline; children made
    /// under it exist but stay inactive in the hierarchy.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Builds the scene with its managers, registers the prefabs, then activates the roots.
    /// </summary>
    public static void Build(string adServer)
    {
        // Clears the host's roots, prefabs, tweens, coroutines, log and input as well as this
        // class's list, so calling Build again starts from nothing.
        Host.Reset();
        roots.Clear();
        Transform cam = Make("Main Camera", null, false, typeof(Camera)).transform;
        Transform anima = Make("Anima", cam).transform;
        Make("Sun", anima, false, typeof(AngleAnima));
        Make("Cloud", anima, false, typeof(RotationControy)).GetComponent<RotationControy>().rotationZ = 10;
        GameObject flag = Make("Flag", anima, false, typeof(SpriteRenderer), typeof(AnimaControy));
        flag.GetComponent<AnimaControy>().nSprite = new[] { Blank(), Blank(), Blank() };

        Make("UmengGameExample", null, false, typeof(UmengGameExample));
        Make("UmengAndroidLifeCycleCallBack", null, false, typeof(UmengAndroidLifeCycleCallBack));
        Make("VibrationController", null, false, typeof(VibrationController));
        Make("CallAdmob", null, false, typeof(CallAdmob));
        Make("CallGDT", null, false, typeof(CallGDT));
        Make("GameADControy", null, false, typeof(GameADControy)).GetComponent<GameADControy>().urlHead = adServer;
        Make("ClickControl", null, false, typeof(SpriteRenderer), typeof(ClickControl));

        Transform canvas = Make("Canvas", null, true, typeof(UIControy), typeof(HelpControy)).transform;
        // With the camera's fixed mapping the world origin becomes screen point (640, 360), so the
        // canvas, and any child left at local zero, sits at the screen centre.
        canvas.position = cam.GetComponent<Camera>().WorldToScreenPoint(Vector3.zero);
        Make("MousePosition", canvas, true, typeof(MosePositonControy));
        // The panel "1" under Map is hidden, yet UI can still return it and its children because
        // Transform.Find also searches inactive children.
        Transform mapUI = Hidden(Make("1", Make("Map", canvas, true).transform, true)).transform;
        Make("rlTxt", mapUI, true, typeof(Text));
        Hidden(Make("sxTxt", mapUI, true, typeof(Text)));
        Make("dicTxt", mapUI, true, typeof(Text));
        Hidden(Make("Line", Hidden(Make("targetLine", mapUI, true)).transform, true));
        Make("img", Hidden(Make("0", Make("Roads", mapUI, true).transform, true)).transform, true);
        Transform gameStar = Make("GameStar", canvas, true).transform;
        Transform grid = Make("Grid", gameStar, true, typeof(LeveUIControl)).transform;
        // Level buttons sit under GameStar/Grid by name; this hidden one is "0", and Run's level
        // command looks a button up by that same name.
        Make("Text", Hidden(Make("0", grid, true, typeof(Button), typeof(LeveBtn))).transform, true, typeof(Text));
        Make("StarBtn", gameStar, true, typeof(Button));
        Make("ReplayBtn", Hidden(Make("GameOver", canvas, true)).transform, true, typeof(Button));
        Make("NextBtn", Hidden(Make("GamePass", canvas, true)).transform, true, typeof(Button));
        Hidden(Make("TGPanel", canvas, true));
        Transform selfAD = Hidden(Make("SelfADPanel", canvas, true)).transform;
        Make("APPURL", selfAD, true, typeof(Text));
        Make("Text", Make("GameBtn", selfAD, true, typeof(Image), typeof(Button)).transform, true, typeof(Text));
        Make("CloseBtn", selfAD, true, typeof(Button));
        Make("SZImg", Hidden(Make("HelpPanel", canvas, true)).transform, true);
        Make("HomeBtn", canvas, true, typeof(Button));

        // The four sound buttons and three clips are set straight on SoundControl's fields, as a
        // scene file would fill them.
        SoundControl sound = Make("SoundControl", null, false, typeof(SoundControl)).GetComponent<SoundControl>();
        sound.PlayerSoundBtnObj = Make("PlayerSoundBtn", canvas, true, typeof(Button)).transform;
        sound.CleanSoundBtnObj = Make("CleanSoundBtn", canvas, true, typeof(Button)).transform;
        sound.PlayerMusicBtnObj = Make("PlayerMusicBtn", canvas, true, typeof(Button)).transform;
        sound.CleanMusicBtnObj = Make("CleanMusicBtn", canvas, true, typeof(Button)).transform;
        sound.sounds = new[] { new AudioClip { name = "bg" }, new AudioClip { name = "win" }, new AudioClip { name = "lose" } };

        // Game holds an empty Map holder, which Map() reads for the level being played, and a
        // soldier pool with five hidden SoldierControy objects for each SoldiersType name.
        Transform game = Make("Game", null, false, typeof(GameControy)).transform;
        Make("Map", game);
        Transform soldiers = Make("soldier", game).transform;
        foreach (string owner in System.Enum.GetNames(typeof(DataConfig.SoldiersType)))
        {
            Transform pool = Make(owner, soldiers).transform;
            // The centre and 0.3 units to the right, left, above and below it.
            Vector3[] slots = { Vector3.zero, new Vector3(0.3f, 0, 0), new Vector3(-0.3f, 0, 0), new Vector3(0, 0.3f, 0), new Vector3(0, -0.3f, 0) };
            foreach (Vector3 slot in slots)
            {
                Hidden(Make("Soldier", pool, false, typeof(SoldierControy))).transform.localPosition = slot;
            }
        }

        // Taken before the spawner tree and the maps are made: those are parentless Make objects
        // too, but they become prefabs and must stay out of the activation loop below.
        List<GameObject> scene = new List<GameObject>(roots);
        // One SoldierCreate child per SoldiersType name under a parentless "soldier" object, kept
        // as the prefab at path "soldier".
        GameObject spawners = Make("soldier", null);
        Spawners(spawners.transform);
        Host.AddPrefab("soldier", spawners);
        // Level n gets the prefab path "Prefab/Map" + n, from Prefab/Map1 up to maxLeve.
        for (int n = 1; n <= LeveUIControl.maxLeve; n++)
        {
            Host.AddPrefab("Prefab/Map" + n, MakeMap(n));
        }

        // Each root wakes its tree parents first, and the roots wake in creation order: camera
        // tree, managers, canvas, SoundControl, then Game last. An Awake that looks up a later
        // root with GameObject.Find gets null, since Find skips inactive objects.
        foreach (GameObject root in scene)
        {
            root.SetActive(true);
        }
    }

    static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// One child named after each DataConfig.SoldiersType value, each with a SoldierCreate; used
    /// for the global "soldier" prefab and again under every base.
    /// </summary>
    static void Spawners(Transform parent)
    {
        foreach (string owner in System.Enum.GetNames(typeof(DataConfig.SoldiersType)))
        {
            Make(owner, parent, false, typeof(SoldierCreate));
        }
    }

    /// <summary>
    /// Level n: the player's base first, a neutral base, then one base each of two rival factions,
    /// the rivals stronger as n grows. Even levels join the bases by roads, each naming earlier bases.
    /// </summary>
    public static GameObject MakeMap(int n)
    {
        // The map root is parentless, so it starts inactive and is listed in roots, but Build
        // calls MakeMap only after its snapshot and registers the result as a prefab.
        GameObject map = Make("Map" + n, null, false, typeof(OperationControl));
        map.GetComponent<OperationControl>().isRoad = n % 2 == 0;
        // owners and places are parallel: entry i is the owner and local position of base i.
        DataConfig.SoldiersType[] owners = { DataConfig.SoldiersType.self, DataConfig.SoldiersType.NULL, DataConfig.SoldiersType.ID2, DataConfig.SoldiersType.ID3 };
        Vector3[] places = { new Vector3(-4.5f, -2, 0), new Vector3(-1.5f, 1.5f, 0), new Vector3(2, -1.5f, 0), new Vector3(4.5f, 2, 0) };
        List<GameObject> bases = new List<GameObject>();
        for (int i = 0; i < owners.Length; i++)
        {
            // Bases are named "0" to "3" in child order, so an index used by Drag or State is both
            // the name and the child position.
            GameObject b = Make(i + "", map.transform, false, typeof(MapControl), typeof(SoldierAI));
            b.transform.localPosition = places[i];
            Make("SelfQZ", b.transform, false, typeof(SpriteRenderer));
            Make("FloorGlow", Make("1", Make("Model", b.transform).transform).transform, false, typeof(ParticleSystem));
            Spawners(Make("soldier", b.transform).transform);
            MapControl m = b.GetComponent<MapControl>();
            m.mapID = owners[i];
            // The player's base starts with 20 troops and every other base with 2 + n, so 7 each
            // on level 5.
            m.dicNumber = i == 0 ? 20 : 2 + n;
            // Only the neutral base, and only on levels divisible by 3, gets scSpeed 2: level 6
            // yes, level 4 no.
            m.scSpeed = i == 1 && n % 3 == 0 ? 2 : 1;
            // Only base 3 gets defense 2, and only from level 11 on.
            m.defense = i == 3 && n > 10 ? 2 : 1;
            bases.Add(b);
        }
        // Roads on even levels, the same levels that set isRoad: base 1 to 0, base 2 to 1, and
        // base 3 to both 2 and 0, each pointing back to earlier bases.
        if (n % 2 == 0)
        {
            bases[1].GetComponent<MapControl>().mapRoad = new[] { bases[0] };
            bases[2].GetComponent<MapControl>().mapRoad = new[] { bases[1] };
            bases[3].GetComponent<MapControl>().mapRoad = new[] { bases[2], bases[0] };
        }
        return map;
    }

    /// <summary>
    /// GameObject.Find needs the canvas itself active, while Transform.Find below it also reaches
    /// hidden panels; a path that does not exist gives null.
    /// </summary>
    public static Transform UI(string path)
    {
        return GameObject.Find("Canvas").transform.Find(path);
    }

    /// <summary>
    /// The map being played: the newest child of Game/Map.
    /// </summary>
    public static Transform Map()
    {
        // The slash path is looked up from the root Game, which must be active. A map added while
        // an older one waits for its end-of-frame destroy is already the one returned, being the
        // last child.
        Transform maps = GameObject.Find("Game/Map").transform;
        return maps.childCount == 0 ? null : maps.GetChild(maps.childCount - 1);
    }

    /// <summary>
    /// A click on a scene button: only a showing, unlocked button calls its handler.
    /// </summary>
    static void Press(Transform button, System.Action handler)
    {
        // The checks run in this order so a missing button never reaches GetComponent;
        // activeInHierarchy also turns down a button inside a hidden panel.
        if (button == null || !button.gameObject.activeInHierarchy || !button.GetComponent<Button>().interactable)
        {
            Debug.Log("(the button is hidden or locked)");
            return;
        }
        handler();
    }

    /// <summary>
    /// Runs one typed command; false when it is not known.
    /// </summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so runs of spaces make no empty words, and a blank line does
        // nothing and runs no frame.
        string[] w = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return true;
        }
        UIControy ui = UIControy.nInstace;
        SoundControl sound = SoundControl.nInstace;
        string arg = w.Length > 1 ? w[1] : "";
        // For sound, music and ad the argument joins the case label, as in "sound on"; other
        // commands match on the first word alone, so extra words after "start" are ignored.
        switch (w[0] + (w[0] == "sound" || w[0] == "music" || w[0] == "ad" ? " " + arg : ""))
        {
            case "start": Press(UI("GameStar/StarBtn"), ui.StarBtn); break;
            case "home":
                // The scene's home button calls both, as its click list would in Unity.
                Press(UI("HomeBtn"), () => { ui.StarPanel(); GameControy.nInstace.InitData(false); });
                break;
            // Presses the button named arg under GameStar/Grid, e.g. "level 0" looks up
            // GameStar/Grid/0; a name that is not there is reported as hidden or locked.
            case "level":
                Transform btn = UI("GameStar/Grid/" + arg);
                Press(btn, () => btn.GetComponent<LeveBtn>().BtnClick());
                break;
            case "next": Press(UI("GamePass/NextBtn"), ui.NextPass); break;
            case "replay": Press(UI("GameOver/ReplayBtn"), ui.ReplayGame); break;
            case "sound on": Press(UI("PlayerSoundBtn"), sound.PlayerSoundBtn); break;
            case "sound off": Press(UI("CleanSoundBtn"), sound.CleanSoundBtn); break;
            case "music on": Press(UI("PlayerMusicBtn"), sound.PlayerMusicBtn); break;
            case "music off": Press(UI("CleanMusicBtn"), sound.CleanMusicBtn); break;
            case "ad open": Press(UI("SelfADPanel/GameBtn"), ui.OpenAppURl); break;
            case "ad close": Press(UI("SelfADPanel/CloseBtn"), ui.HideSelfAD); break;
            case "drag":
                // Each further word is a base index, e.g. "drag 0 2" presses on base 0 and lets go
                // over base 2. A word that is not an integer makes int.Parse throw, and with no
                // indices Drag's bases[0] throws.
                int[] path = new int[w.Length - 1];
                for (int i = 0; i < path.Length; i++)
                {
                    path[i] = int.Parse(w[i + 1]);
                }
                Drag(path);
                // drag and wait return here, skipping the frame below, because they run their own
                // frames.
                return true;
            // The invariant culture makes "0.5" read as half a second whatever the machine's
            // locale.
            case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
            // pause and resume reach every active object through SendToAll, with true on pause and
            // false on resume.
            case "pause": Host.SendToAll("OnApplicationPause", true); break;
            case "resume": Host.SendToAll("OnApplicationPause", false); break;
            default: return false;
        }
        // Every other known command gets one frame, so Start, Update, tweens and end-of-frame
        // destroys follow the press.
        Host.Frame(frameTime);
        return true;
    }

    public static void Wait(float seconds)
    {
        // Rounds to the nearest whole frame count: 1 second gives floor(20.5) = 20 frames, 0.07
        // gives floor(1.9) = 1, and anything under 0.025 gives none.
        for (int i = 0; i < Mathf.FloorToInt(seconds / frameTime + 0.5f); i++)
        {
            Host.Frame(frameTime);
        }
    }

    /// <summary>
    /// Presses on the first base, passes over the others and lets go over the last, sending the
    /// mouse messages and GUI events that Unity would.
    /// </summary>
    public static void Drag(params int[] path)
    {
        // All indices are resolved against the newest map before any frame runs; an index past the
        // map's children throws.
        GameObject[] bases = new GameObject[path.Length];
        for (int i = 0; i < path.Length; i++)
        {
            bases[i] = Map().GetChild(path[i]).gameObject;
        }
        GameObject first = bases[0];
        GameObject over = first;
        // Each Point moves the pointer onto a base and runs a frame with that GUI event, so OnGUI
        // sees one MouseDown, one MouseDrag per further base and one MouseUp.
        Point(first, EventType.MouseDown);
        first.SendMessage("OnMouseEnter");
        first.SendMessage("OnMouseDown");
        for (int i = 1; i < path.Length; i++)
        {
            // The previous base gets OnMouseExit before the next gets OnMouseEnter; with one index
            // the loop is skipped and press and release both fall on the first base.
            over.SendMessage("OnMouseExit");
            over = bases[i];
            Point(over, EventType.MouseDrag);
            over.SendMessage("OnMouseEnter");
        }
        // OnMouseUp goes to the first base, where the press began, as Unity sends it to the
        // collider that got OnMouseDown, while the MouseUp GUI event is placed over the last base.
        first.SendMessage("OnMouseUp");
        Point(over, EventType.MouseUp);
    }

    static void Point(GameObject target, EventType type)
    {
        // Uses the fixed camera mapping: a base at world (-4.5, -2) lands on screen (190, 160).
        Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mousePosition = screen;
        Host.Frame(frameTime, new Event { type = type });
    }

    /// <summary>
    /// One line: the level, each base (index:owner troops) and what the canvas shows.
    /// </summary>
    public static string State()
    {
        string s = "level " + GameControy.nInstace.dicLeve + " | bases";
        Transform map = Map();
        for (int i = 0; map != null && i < map.childCount; i++)
        {
            MapControl m = map.GetChild(i).GetComponent<MapControl>();
            // Each base appears as index:owner count, e.g. " 0:self 20" for base 0 as MakeMap sets
            // it up.
            s += " " + i + ":" + m.mapID + " " + m.dicNumber;
        }
        s += " | showing";
        foreach (string panel in new[] { "GameStar", "GameOver", "GamePass", "TGPanel", "SelfADPanel", "HelpPanel" })
        {
            // activeSelf checks each panel's own flag, so a panel counts as showing by that alone.
            if (UI(panel).gameObject.activeSelf)
            {
                s += " " + panel;
            }
        }
        // Sound and music read as on while CleanSoundBtn or CleanMusicBtn is active.
        return s + " | sound " + (UI("CleanSoundBtn").gameObject.activeSelf ? "on" : "off") + ", music " + (UI("CleanMusicBtn").gameObject.activeSelf ? "on" : "off");
    }
}
