// The host runner: plays the engine's part for the game. It starts the backend stand-in, registers
// the scene that holds GameMain, then runs frames of 1/60 s while it reads an input script, one
// command a line (see README.md). Everything the game logs is printed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Backend;
using Gyro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Without a script path the runner prints usage and exits with code 1. A second argument names a
// data folder to reuse instead of a new one.
if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project examples/Play -- <script> [data folder]");
    return 1;
}
bool freshData = args.Length < 2;
// With no folder given, saves go to a new folder under the temp path, named with a GUID in "N"
// form (32 hex digits, no hyphens), so each run starts with no saved prefs.
Application.persistentDataPath = freshData ? Path.Combine(Path.GetTempPath(), "gyro-play-" + Guid.NewGuid().ToString("N")) : args[1];
Console.WriteLine("data: " + Application.persistentDataPath);
using BackendServer backend = BackendServer.Start();
// Points the game's backend URL at the local server started above, so the game's uploads reach it
// and are counted at the end.
BackendConfig.urlBase = backend.url;
int sent = 0, answered = 0;
// The counters follow the game's log lines: each "Upload sent" raises sent, and each "Upload
// answered" or "Upload failed" raises answered. End waits until the two match.
Debug.logged += line => sent += line.StartsWith("Upload sent") ? 1 : 0;
Debug.logged += line => answered += line.StartsWith("Upload answered") || line.StartsWith("Upload failed") ? 1 : 0;
SceneManager.RegisterScene("Main", () => new GameObject("GameMain").AddComponent<GameMain>());
SceneManager.LoadScene("Main");
// One step lets the scene load and GameMain start before the first command runs.
Engine.Step();

// Each line is trimmed, and blank lines and lines starting with # are skipped.
foreach (string line in File.ReadLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    Console.WriteLine("> " + line);
    switch (words[0])
    {
        case "wait":
            Engine.Run(int.Parse(words[1]));
            break;
        case "click":
            Click(words[1]);
            Engine.Step();
            break;
        case "type":
            // The words after the field name are joined back with single spaces, so runs of spaces
            // in the typed text become one.
            Type(words[1], string.Join(" ", words.Skip(2)));
            Engine.Step();
            break;
        case "tilt":
            // tilt and axis switch the game's input type (1 or 2) before setting values. They step
            // no frame; later commands run the frames.
            Gameplay.Instance.SetInputType(1);
            Engine.SetAcceleration(new Vector3(Number(words[1]), Number(words[2]), 0f));
            break;
        case "axis":
            Gameplay.Instance.SetInputType(2);
            Engine.SetAxis("Horizontal", Number(words[1]));
            Engine.SetAxis("Vertical", Number(words[2]));
            break;
        case "key":
            // Keys may be combined with +, as in "A+B". All of them are held down for one frame
            // and then released together.
            KeyCode[] keys = words[1].Split('+').Select(Input.ToKeyCode).ToArray();
            Array.ForEach(keys, key => Engine.SetKey(key, true));
            Engine.Step();
            Array.ForEach(keys, key => Engine.SetKey(key, false));
            break;
        case "pause":
        case "resume":
            Engine.SendApplicationPause(words[0] == "pause");
            Engine.Step();
            break;
        case "quit":
            Engine.SendApplicationQuit();
            // quit ends the runner at once, so any script lines after it are never read.
            return End();
        default:
            Console.WriteLine("unknown command: " + line);
            break;
    }
}
return End();

// Uploads are answered in the background: the game's last ones get a moment to arrive.
int End()
{
    // End waits at most 250 × 20 ms = 5 s for as many answers as uploads sent, then prints how
    // many requests the server received.
    for (int i = 0; i < 250 && answered < sent; i++)
    {
        Thread.Sleep(20);
    }
    Console.WriteLine("uploads received: " + backend.Requests.Count);
    if (freshData)
    {
        // Only the folder made for this run is deleted; a folder passed as an argument is kept.
        Directory.Delete(Application.persistentDataPath, true);
    }
    return 0;
}

static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

static void Click(string name)
{
    // GameObject.Find returns only active objects. A missing object and one without a Button both
    // end up null here.
    Button button = GameObject.Find(name)?.GetComponent<Button>();
    if (button == null)
    {
        Console.WriteLine("no active button named " + name);
    }
    else if (!button.IsInteractable())
    {
        Console.WriteLine(name + " is not interactable");
    }
    else
    {
        // Invoking onClick calls the button's listeners directly, with no pointer event.
        button.onClick.Invoke();
    }
}

static void Type(string name, string text)
{
    TMP_InputField field = GameObject.Find(name)?.GetComponent<TMP_InputField>();
    if (field == null)
    {
        Console.WriteLine("no active input field named " + name);
    }
    else
    {
        field.text = text;
    }
}
