using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh scene built by the example's own code, with nothing saved.
public static class Play
{
    public static void Fresh(string adServer = "http://127.0.0.1:9/ADShow.txt", bool keepPrefs = false, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Application.platform = platform;
        Host.echo = false;
        Host.prefsFile = null;
        if (!keepPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        DataConfig.isSuspend = false;
        GameADControy.dataList.Clear();
        Random.InitState(7);
        Scene.Build(adServer);
        Host.Frame(Scene.frameTime);
    }

    public static MapControl Base(int i)
    {
        return Scene.Map().GetChild(i).GetComponent<MapControl>();
    }

    public static bool Logged(string text)
    {
        return Host.log.Exists(l => l.Contains(text));
    }

    public static int Count(string text)
    {
        return Host.log.FindAll(l => l.Contains(text)).Count;
    }

    // Starts level n and lets its map set itself up.
    public static void Level(int n)
    {
        DataSave.SetMaxLeve(n);
        Scene.Run("home");
        Scene.Run("level " + n);
        Host.Frame(Scene.frameTime);
    }

    // Every other base is taken by the player's troops, which ends the level won.
    public static void Win()
    {
        for (int i = 1; i < Scene.Map().childCount; i++)
        {
            Base(i).UnderAttack(1000, DataConfig.SoldiersType.self);
        }
    }
}
