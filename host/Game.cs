// The host's commands: it runs frames on a fixed step and feeds typed input, as the engine would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Game {
    public const float Step = 1f / 30;

    public Game(string dataPath, int? seed = null, bool debug = false) {
        Application.persistentDataPath = dataPath;
        Debug.isDebugBuild = debug;
        Screen.dpi = 480;
        if (seed != null) UnityEngine.Random.InitState(seed.Value);
        Scene.Build();
        Engine.Step(Step);
    }

    /// <summary>Runs one command line; `show` returns the screen, the others return null.</summary>
    public string Run(string line) {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
        switch (words[0]) {
            case "click":
                Click(words[1], words[2]);
                Engine.Step(Step);
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                Engine.Step(Step);
                break;
            case "touch":
                Touch(numbers[0], numbers[1], numbers[0], numbers[1]);
                break;
            case "swipe":
                Touch(numbers[0], numbers[1], numbers[2], numbers[3]);
                break;
            case "wait":
                for (int i = 0; i < Math.Round(numbers[0] / Step); i++) Engine.Step(Step);
                break;
            case "background":
                Engine.SendApplicationPause(true);
                Engine.Step(Step);
                Engine.SendApplicationPause(false);
                Engine.Step(Step);
                break;
            case "show":
                return Show();
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        return null;
    }

    static void Touch(float x1, float y1, float x2, float y2) {
        Engine.Touch(new Vector2(x1, y1), TouchPhase.Began);
        Engine.Step(Step);
        Engine.Touch(new Vector2(x2, y2), TouchPhase.Ended);
        Engine.Step(Step);
    }

    /// <summary>Calls the method on the component of the active object of that name that has it.</summary>
    static void Click(string objectName, string methodName) {
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Where(o => o.name == objectName)) {
            MethodInfo method = mb.GetType().GetMethod(methodName, Type.EmptyTypes);
            if (method != null) {
                method.Invoke(mb, null);
                return;
            }
        }
        throw new ArgumentException("no active " + objectName + " with " + methodName);
    }

    /// <summary>
    /// The current view, the theme, open modals, each active Text, and the grid from the top row down: `.`
    /// empty, `@` the player's centre, `P` a player block, `G` a falling group's block.
    /// </summary>
    public static string Show() {
        var screen = new StringBuilder();
        screen.AppendLine("view: " + CanvasManager.Current.currentView.name);
        screen.AppendLine("theme: " + ThemeManager.Current.currentTheme.name);
        foreach (var modal in UnityEngine.Object.FindObjectsOfType(typeof(BaseModalView))) screen.AppendLine("modal: " + modal.name);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text))) screen.AppendLine(text.name + ": " + text.text);
        Transform player = GameManager.Current.player.transform;
        for (int y = Grid.Current.h - 1; y >= 0; y--) {
            for (int x = 0; x < Grid.Current.w; x++) {
                Transform cell = Grid.Current.grid[x, y];
                screen.Append(cell == null ? '.' : cell.gameObject == GameManager.Current.player.centerBlock ? '@' : cell.parent == player ? 'P' : 'G');
            }
            screen.AppendLine();
        }
        return screen.ToString();
    }
}
