// The start: plays the Unity player's part for the game headless. It boots the engine stand-in
// (RuntimeInitializeOnLoadMethod hooks, the first scene of Scenes.json), then runs frames and
// reads one command a line from a script file or standard input:
//   wait <seconds>   run frames for that much simulated time
//   frames <n>       run n frames
//   sleep <seconds>  let real time pass (the game's wall-clock guards and timers), running frames
//   tap <x> <y>      an EasyTouch touch start and tap at a screen point
//   click <path>     a button press: the OnClick message (UIButton runs its onClick)
//   send <path> <method> [arg]   SendMessage to an object (a component parameter: the name of an
//                    object in the receiver's tree that carries it)
//   type <path> <text>   type text into the input field (UIInput) of an object
//   key <KeyCode>    a key press (e.g. key Escape)
//   pause / resume   OnApplicationPause(true / false)
//   show             print the active objects with their labels' text
//   quit             quit the application and stop
// Options: --data <folder> (the run's data folder: PlayerPrefs, saves, the server stand-ins' state),
//          --script <file> (commands from a file instead of standard input),
//          --rooted (the stand-in Android device is rooted: the game's Java helper's Test answers true).
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) Engine.DataFolder = args[++i];
            else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
            else if (args[i] == "--rooted") StandInAndroidDevice.Rooted = true;
        }

        Engine.Boot(typeof(GameApp).Assembly);
        CoinSerf.PartnerServer.Install();
        Engine.RunFrames(1);

        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (!Run(line))
                break;
        }

        if (!Engine.QuitRequested)
            Engine.Quit();
        return 0;
    }

    static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                Engine.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "frames":
                Engine.RunFrames(int.Parse(words[1]));
                break;
            case "sleep":
                var until = DateTime.UtcNow.AddSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                while (DateTime.UtcNow < until && !Engine.QuitRequested)
                {
                    Engine.RunFrames(1);
                    System.Threading.Thread.Sleep(20);
                }
                break;
            case "tap":
                HedgehogTeam.EasyTouch.EasyTouch.SimulateTap(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                Engine.RunFrames(1);
                break;
            case "click":
            case "send":
                GameObject target = FindObject(words[1]);
                if (target == null)
                {
                    Console.WriteLine("No active object '" + words[1] + "'");
                    break;
                }
                if (words[0] == "click")
                    target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                else if (words.Length > 3)
                    target.SendMessage(words[2], string.Join(" ", words, 3, words.Length - 3));
                else
                    target.SendMessage(words[2]);
                Engine.RunFrames(1);
                break;
            case "type":
                UIInput field = FindObject(words[1])?.GetComponent<UIInput>();
                if (field == null)
                {
                    Console.WriteLine("No input field '" + words[1] + "'");
                    break;
                }
                field.value = string.Join(" ", words, 2, words.Length - 2);
                Engine.RunFrames(1);
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.RunFrames(1);
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                Engine.RunFrames(1);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                Console.WriteLine("Unknown command '" + words[0] + "'");
                break;
        }
        return true;
    }

    /// <summary>
    /// An active object by its path from a root ("Root/Child"), or by the end of its path.
    /// </summary>
    public static GameObject FindObject(string path)
    {
        foreach (GameObject root in Engine.AllRoots())
        {
            GameObject found = FindIn(root.transform, path);
            if (found != null)
                return found;
        }
        return null;
    }

    static GameObject FindIn(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy)
            return null;
        if (PathOf(t) == path || PathOf(t).EndsWith("/" + path))
            return t.gameObject;
        foreach (Transform child in t)
        {
            GameObject found = FindIn(child, path);
            if (found != null)
                return found;
        }
        return null;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// The screen: each active object, indented by depth, with what its widgets show.
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Engine.AllRoots())
            Show(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf || (t.gameObject.hideFlags & HideFlags.HideInHierarchy) != 0)
            return;
        sb.Append(' ', depth * 2).Append(t.name);
        var label = t.GetComponent<UILabel>();
        if (label != null && label.enabled)
            sb.Append(" \"").Append(label.text).Append('"');
        var sprite = t.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            sb.Append(" [").Append(sprite.spriteName).Append(']');
        if (t.GetComponent<UIButton>() != null)
            sb.Append(" (button)");
        sb.Append('\n');
        foreach (Transform child in t)
            Show(child, depth + 1, sb);
    }
}
