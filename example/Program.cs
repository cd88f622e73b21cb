// The start: does Unity's part and no more. It registers the scenes, loads Preload (or the scene
// named on the command line) and runs the loop at 60 fps. Typed lines drive it: a line that names
// a button on screen clicks it, `space` presses Space, and any other line goes into the input
// field on screen.
using System;
using System.Linq;
using System.Threading;
using Gravitons.UI.Modal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static void Main(string[] args)
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Preload");
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var typed = line.Trim();
                Engine.Post(() => Type(typed));
            }
        }) { IsBackground = true }.Start();
        Engine.Run(60);
    }

    /// <summary>Handles one typed line.</summary>
    public static void Type(string line)
    {
        if (line == "space")
        {
            Engine.PressKey(KeyCode.Space);
            return;
        }
        if (ModalManager.Click(line)) return;
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => string.Equals(b.Label, line, StringComparison.OrdinalIgnoreCase));
        if (button != null)
        {
            button.onClick.Invoke();
            return;
        }
        var input = UnityEngine.Object.FindObjectOfType<InputField>();
        if (input != null) input.text = line;
    }
}
