/*
 * Runs the example scene from the console: it builds the scene with the advert config URL from the
 * first argument or a local default, advances one frame so the components set themselves up, then
 * passes each input line to Scene.Run and prints the scene state after each. End of input
 * broadcasts the quit message and saves preferences.
 */
using UnityEngine;

/// <summary>
/// Starts the game as Unity would and reads commands from standard input; the end of input quits.
/// Usage: Example [advert server config URL]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.prefsFile = "playerprefs.txt";
        Scene.Build(args.Length > 0 ? args[0] : "http://127.0.0.1:8000/ADShow.txt");
        Host.Frame(Scene.frameTime);
        System.Console.WriteLine(Scene.State());
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            bool known;
            try
            {
                known = Scene.Run(line);
            }
            catch (System.Exception e) when (e is System.FormatException || e is System.ArgumentException || e is System.IndexOutOfRangeException || e is System.NullReferenceException)
            {
                System.Console.WriteLine("(no such base, number or map: " + e.Message + ")");
                // A bad argument still counts as a known command, so the command list is not
                // printed after the error message.
                known = true;
            }
            if (!known)
            {
                System.Console.WriteLine("commands: start, home, level N, next, replay, sound on|off, music on|off, ad open|close, drag A [B ...] T, wait S, pause, resume");
            }
            System.Console.WriteLine(Scene.State());
        }
        Host.SendToAll("OnApplicationQuit");
        PlayerPrefs.Save();
    }
}
