// The start: plays the arena from typed commands, one a line, and prints the state after each.
//   KEY... [Axis=value...] N   hold those keys (KeyCode names, Mouse0 for the left button) and axes
//                              (Mouse_X=3 for "Mouse X") for N frames; N alone waits
//   click NAME                 the pause menu's button NAME
//   revive                     the player's [ContextMenu("Revive")]
// Command line: --pad NAME plugs a joystick named NAME and adds a second player on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int pad = Array.IndexOf(args, "--pad");
        Arena.Start(pad: pad >= 0 && pad + 1 < args.Length ? args[pad + 1] : null);
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            string error = Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine(error ?? State());
        }
    }

    /// <summary>Runs one command; returns what was wrong with it, or null.</summary>
    public static string Command(string[] words)
    {
        if (words[0] == "revive")
        {
            p_Being being = UnityEngine.Object.FindObjectsOfType<p_Being>().FirstOrDefault();
            if (being == null) return "no player to revive";
            typeof(p_Being).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.IsDefined(typeof(ContextMenu))).Invoke(being, null);
            return null;
        }
        if (words[0] == "click")
        {
            UI_PauseMenu menu = UnityEngine.Object.FindObjectsOfType<UI_PauseMenu>().FirstOrDefault();
            if (words.Length < 2 || menu == null || menu.transform.Find(words[1]) == null)
                return "no button " + (words.Length < 2 ? "named" : words[1]);
            menu.UseButton(words[1]);
            Arena.Run(1);
            return null;
        }

        var keys = new List<KeyCode>();
        var axes = new Dictionary<string, float>();
        if (!int.TryParse(words[words.Length - 1], out int frames) || frames < 0)
            return "the last word must be a number of frames: " + words[words.Length - 1];
        foreach (string word in words.Take(words.Length - 1))
        {
            string[] axis = word.Split('=');
            if (axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                axes[axis[0].Replace('_', ' ')] = value;
            else if (Enum.TryParse(word, out KeyCode key) && !int.TryParse(word, out _))
                keys.Add(key);
            else
                return "unknown key or axis: " + word;
        }
        Input.Hold(keys, axes);
        Arena.Run(frames);
        Input.Hold(new KeyCode[0], new Dictionary<string, float>());
        return null;
    }

    static string F(float v) => v.ToString("0.0", CultureInfo.InvariantCulture);
    static string P(Vector3 v) => $"({F(v.x)},{F(v.y)},{F(v.z)})";

    public static string State()
    {
        var s = new List<string> { $"t={Time.time.ToString("0.00", CultureInfo.InvariantCulture)} scene={SceneManager.GetActiveScene().buildIndex} paused={(Time.timeScale == 0 ? "yes" : "no")}" };
        foreach (p_Being being in UnityEngine.Object.FindObjectsOfType<p_Being>())
        {
            p_Base p = being.LinkedPlayer;
            Transform visor = p.GetComponentInChildren<UI_Visor>().transform;
            Color c = visor.Find("Up").GetComponent<Image>().color;
            string colour = c.r == 1 && c.g == 0 ? "enemy" : c.r == 0 && c.g == 1 ? "dash-lock" : "normal";
            string markers = string.Join(",", visor.Cast<Transform>().Where(t => t.name.EndsWith("(Clone)")).Select(t => t.name.Replace("(Clone)", "")));
            s.Add($"{being.name} pos={P(p.Body.position)} hp={F(being.CurrentHealth)} stamina={F(p.CurrentStamina)} tension={F(p.CurrentTension)} state={p.CombatState} crosshair={colour}" + (markers.Length > 0 ? " markers=" + markers : ""));
        }
        foreach (e_Being e in UnityEngine.Object.FindObjectsOfType<e_Being>())
            s.Add($"{e.Name} hp={F(e.CurrentHealth)} pos={P(e.LinkedBase.Body.position)}");
        foreach (CollectableBase c in UnityEngine.Object.FindObjectsOfType<CollectableBase>())
            s.Add($"pickup pos={P(c.transform.position)}");
        if (Game_Manager.FxHolder)
            foreach (Transform fx in Game_Manager.FxHolder)
                s.Add($"{fx.name.Replace("(Clone)", "")} light={F(fx.GetComponentInChildren<Light>()?.intensity ?? 0)}");
        return string.Join(" | ", s);
    }
}
