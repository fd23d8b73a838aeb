// The start: what Unity's player does for the game and no more. It registers the scene table,
// loads the first scene, runs the frame loop and reads typed commands, one a line, from standard
// input (see README.md). At the end of input it quits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>Game time of one frame; frames are paced in real time so that network replies come in.</summary>
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        ConnectServers(Environment.GetEnvironmentVariable("GAME_SERVER"));
        Scenes.Register();
        SceneManager.LoadScene((int)LevelManager.SCENE.INIT);
        RunFrames(0.5f);

        string line;
        while (!Application.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                Console.Out.Write(Command(line));
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            Console.Out.Flush();
        }
        Application.Quit();
        return 0;
    }

    /// <summary>
    /// Points the addresses that the game names at the servers' stand-in: the one given (the
    /// setting GAME_SERVER, such as http://127.0.0.1:5100), or one started here on a free port.
    /// </summary>
    public static string ConnectServers(string server)
    {
        if (string.IsNullOrEmpty(server))
            server = DuelServer.Program.Start(0).Urls.First();
        UnityEngine.Networking.UrlMap.Map("https://duel-server.example/", server + "/");
        UnityEngine.Networking.UrlMap.Map("https://matchmaking.example/", server + "/");
        return server;
    }

    public static void RunFrames(float seconds)
    {
        for (float t = 0f; t < seconds; t += FrameTime)
        {
            Player.Frame(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    /// <summary>Runs one typed command and gives what it prints.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        switch (words[0])
        {
            case "click": output = Click(words[1], words.Skip(2).ToArray()); break;
            case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
            case "wait": RunFrames(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
            case "screen": return Screen();
            case "scene": SceneManager.LoadScene(words[1]); break;
            case "pause": Player.Broadcast("OnApplicationPause", true); break;
            case "resume": Player.Broadcast("OnApplicationPause", false); break;
            case "quit": Application.Quit(); return "";
            default: return "unknown command: " + words[0] + "\n";
        }
        RunFrames(FrameTime);
        return output;
    }

    /// <summary>
    /// Calls the public method on the n-th (from 1) active component of the type, as a tapped
    /// button's event would; a disabled button or card slot takes no tap.
    /// </summary>
    public static string Click(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        int n = 1, hash = typeName.IndexOf('#');
        if (hash >= 0) { n = int.Parse(typeName.Substring(hash + 1)); typeName = typeName.Substring(0, hash); }

        MonoBehaviour component = ActiveComponents().Where(c => c.GetType().Name == typeName).Skip(n - 1).FirstOrDefault();
        if (component == null) return "no active " + typeName + (hash >= 0 ? " #" + n : "") + "\n";
        UIButton button = component.GetComponent<UIButton>();
        // A card slot that is not enabled lies under its disabled cover, which takes the tap.
        PropertyInfo isEnable = component.GetType().GetProperty("IsEnable");
        if (button != null && !button.isEnabled || isEnable != null && !(bool)isEnable.GetValue(component)) return typeName + " is disabled\n";

        MethodInfo m = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
            ?? component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length > 0 && x.GetParameters().Last().ParameterType == typeof(string));
        if (m != null && args.Length > m.GetParameters().Length)
        {
            // The words past the method's other arguments make up its last, text argument.
            int count = m.GetParameters().Length;
            args = args.Take(count - 1).Append(string.Join(" ", args.Skip(count - 1))).ToArray();
        }
        if (m == null) return "no method " + typeName + "." + method + "\n";
        ParameterInfo[] ps = m.GetParameters();
        object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(component, values);
        if (result is System.Collections.IEnumerator routine) component.StartCoroutine(routine);
        return "";
    }

    private static object Convert(string word, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, word);
        if (type == typeof(GameObject)) return FindObject(word);
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The active object whose path ends with the given name or path.</summary>
    private static GameObject FindObject(string path)
    {
        return Player.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
            .FirstOrDefault(g => ("/" + Path(g.transform)).EndsWith("/" + path)) ?? throw new ArgumentException("no active object " + path);
    }

    private static System.Collections.Generic.IEnumerable<MonoBehaviour> ActiveComponents()
    {
        return Player.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(c => c.enabled);
    }

    /// <summary>The scene's name, the open popups, and every active label's text with its object's path.</summary>
    public static string Screen()
    {
        var text = new StringWriter();
        text.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        string popups = string.Join(", ", ActiveComponents().OfType<UIPopup>().Select(p => p.GetType().Name));
        text.WriteLine("popups: " + (popups.Length > 0 ? popups : "none"));
        foreach (UILabel label in Player.Roots.SelectMany(r => r.GetComponentsInChildren<UILabel>()))
            if (label.text.Length > 0) text.WriteLine(Path(label.transform) + ": " + label.text);
        return text.ToString();
    }

    private static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
