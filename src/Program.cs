using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads scene 0 on the engine stand-in, then runs commands from standard input, one a
/// line, in place of the buttons and the rest of the game that reach these scripts in Unity.
/// </summary>
public static class Program
{
    /// <summary>
    /// Registers MainScene as scene 0 and loads it; its behaviours start on the next frame.
    /// </summary>
    public static void Launch()
    {
        Host.scenes[0] = MainScene.Build;
        SceneManager.LoadScene(0);
    }

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        Application.quitting += () => quit = true;
        Launch();
        Host.Run(Host.Step);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine($"cannot run '{line}': {e.Message}");
            }
        }
    }

    /// <summary>
    /// wait S, key K, show, or Type.Member args: a public method called, or a public field set, on
    /// the live component of that type or on a static class.
    /// </summary>
    static void Run(string[] words)
    {
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
            case "key": Host.Press(Enum.Parse<KeyCode>(words[1])); Host.Run(Host.Step); return;
            case "show": Show(); return;
        }
        var parts = words[0].Split('.');
        var type = typeof(Program).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
        var target = typeof(Component).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() : null;
        var args = words.Skip(1).ToArray();
        var flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
        var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method != null)
        {
            var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
            return;
        }
        var field = type.GetField(parts[1], flags);
        if (field == null || args.Length != 1) throw new ArgumentException("no member " + words[0] + " with " + args.Length + " arguments");
        field.SetValue(target, Convert.ChangeType(args[0], field.FieldType, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Prints the time scale and every active object by its path, with what it shows.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("timeScale " + Time.timeScale);
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).OrderBy(go => PathOf(((GameObject)go).transform), StringComparer.Ordinal))
        {
            string line = PathOf(go.transform);
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text;
            if (text != null) line += $" \"{text}\"";
            if (go.GetComponent<Slider>()) line += " value " + go.GetComponent<Slider>().value;
            if (go.GetComponent<SwitchBtn>()) line += " isOn " + go.GetComponent<SwitchBtn>().isOn;
            var camera = go.GetComponent<Camera>();
            if (camera) line += $" position {camera.transform.position} rotation {camera.transform.eulerAngles} fieldOfView {camera.fieldOfView:F2}";
            Console.WriteLine(line);
        }
    }

    static string PathOf(Transform transform) => transform.parent ? PathOf(transform.parent) + "/" + transform.gameObject.name : transform.gameObject.name;
}
