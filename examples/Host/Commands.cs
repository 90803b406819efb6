// Typed commands, one a line, turned into touches, button presses and frames; `show` prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Hopetown.Host
{
    public static class Commands
    {
        /// <summary>
        /// Last touched point in world units. `hold` presses here again, so it stays at the origin
        /// until a press, drag or tap sets it.
        /// </summary>
        static Vector3 s_touch = new Vector3(0, 0, 0);

        /// <summary>Runs one command line and returns what it prints (empty for most).</summary>
        public static string Execute(string line)
        {
            // Spaces and tabs both split words, and a run of them counts once. A blank line, or
            // one starting with #, does nothing.
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Engine.Run(Number(words, 1));
                        return "";
                    case "press":
                        // x and y are world units. The one step lets the game see the press before
                        // the next command runs.
                        s_touch = Point(words);
                        Input.Press(Screen(s_touch));
                        Engine.Step();
                        return "";
                    case "drag":
                        s_touch = Point(words);
                        Input.Move(Screen(s_touch));
                        Engine.Step();
                        return "";
                    case "release":
                        Input.Release();
                        Engine.Step();
                        return "";
                    case "hold":
                        // Takes no point: it presses where the last press, drag or tap left off.
                        Input.Press(Screen(s_touch));
                        Engine.Run(Number(words, 1));
                        Input.Release();
                        Engine.Step();
                        return "";
                    case "tap":
                        s_touch = Point(words);
                        // Press and release go in separate steps, so the game sees the touch down
                        // in one frame and up in the next.
                        Input.Press(Screen(s_touch));
                        Engine.Step();
                        Input.Release();
                        Engine.Step();
                        return "";
                    case "click":
                        return Click(words);
                    case "type":
                        // The text is the rest of the line after the word "type", with inner
                        // spaces kept. "type" alone types an empty string.
                        return TypeText(line.Trim().Substring(4).Trim());
                    case "show":
                        return Show();
                    case "quit":
                        Application.Quit();
                        return "quit";
                    default:
                        return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                return "bad arguments: " + line.Trim();
            }
        }

        static float Number(string[] words, int index)
        {
            // Invariant culture: "0.5" parses the same on any machine locale, and "0,5" is a
            // FormatException.
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        static Vector3 Point(string[] words) { return new Vector3(Number(words, 1), Number(words, 2), 0); }

        // The touch's world point seen by the main camera, in screen pixels.
        static Vector3 Screen(Vector3 world)
        {
            Camera cam = Camera.main;
            // With no main camera, the world point is passed on unchanged as pixels.
            return cam != null ? cam.WorldToScreenPoint(world) : world;
        }

        // click [Object/]Type.Method [int]: as a Button's onClick on the active object of that type.
        static string Click(string[] words)
        {
            string target = words[1];
            string objectName = null;
            // Only the first slash splits: "A/NS.T.Go" gives object "A" and target "NS.T.Go".
            int slash = target.IndexOf('/');
            if (slash >= 0)
            {
                objectName = target.Substring(0, slash);
                target = target.Substring(slash + 1);
            }
            // The last dot splits, so a namespaced type works: "NS.T.Go" gives type "NS.T" and
            // method "Go".
            int dot = target.LastIndexOf('.');
            if (dot < 0)
            {
                return "bad arguments: click [Object/]Type.Method [int]";
            }
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            // The type is looked up by its full name, and only in the assembly that holds
            // YKGameManager.
            System.Type type = typeof(YKGameManager).Assembly.GetType(typeName);
            if (type == null)
            {
                return "unknown type: " + typeName;
            }
            MonoBehaviour found = null;
            // The first matching object found wins. Give Object/ to choose among several of one
            // type.
            foreach (MonoBehaviour o in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (type.IsInstanceOfType(o) && (objectName == null || o.name == objectName))
                {
                    found = o;
                    break;
                }
            }
            if (found == null)
            {
                return "no active " + typeName + (objectName != null ? " named " + objectName : "");
            }
            // A third word selects Method(int), and no third word selects the parameterless
            // overload. Only public instance methods are found.
            object[] args = words.Length > 2 ? new object[] { int.Parse(words[2], CultureInfo.InvariantCulture) } : new object[0];
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public, null,
                args.Length > 0 ? new[] { typeof(int) } : Type.EmptyTypes, null);
            if (method == null)
            {
                return "unknown method: " + typeName + "." + methodName;
            }
            try
            {
                method.Invoke(found, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(e.InnerException); // as Unity logs a throwing onClick, and goes on
            }
            // One step, even after a throw, so the click's effect shows in the next `show`.
            Engine.Step();
            return "";
        }

        static string TypeText(string text)
        {
            // The whole text goes to the first active field found.
            foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            {
                if (field.isActiveAndEnabled)
                {
                    field.Type(text);
                    Engine.Step();
                    return "";
                }
            }
            return "no active input field";
        }

        // A text faded out (its colour or a CanvasGroup above it at alpha 0) is not on the screen.
        static bool Visible(Text text)
        {
            // Alpha below 0.01 counts as transparent.
            if (text.color.a < 0.01f)
            {
                return false;
            }
            // Every ancestor is checked, so a group at alpha 0 anywhere above hides the text.
            for (Transform t = text.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha < 0.01f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The screen in words: scene, score, coins, lives, player, weather, panels, texts.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            // Two decimals with a point, e.g. "time: 3.50s".
            sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
                + string.Format(CultureInfo.InvariantCulture, "  time: {0:F2}s", Time.time));
            YKFreeman freeman = UnityEngine.Object.FindObjectOfType<YKFreeman>();
            if (freeman != null)
            {
                sb.AppendLine(string.Format("coins: {0}  green: {1}  gems: {2}  hat: {3}  best: {4}",
                    freeman.Coin, freeman.CoinGreen, freeman.CoinGem, freeman.PlayerHat, freeman.HightestGamePoint));
            }
            YKGameManager game = UnityEngine.Object.FindObjectOfType<YKGameManager>();
            if (game != null)
            {
                sb.AppendLine(string.Format("score: {0}  lives: {1}  state: {2}  weather: {3}{4}{5}",
                    game.GamePoints, game.LifeTime, game.GameState, game.WeatherState,
                    game.GamePaused ? "  paused" : "", game.InDialogue ? "  talking" : ""));
                if (game.Player != null)
                {
                    // Prints "-" when the player stands on no platform.
                    YKPlatform on = game.CurrentPlatform;
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: {0} at ({1:F2}, {2:F2})  on platform {3} ({4})",
                        game.Player.name, game.Player.transform.position.x, game.Player.transform.position.y,
                        game.CurrentPlatformIndex, on != null ? on.PlatformType.ToString() : "-"));
                }
                else
                {
                    sb.AppendLine("player: none");
                }
            }
            YKMainScreen main = UnityEngine.Object.FindObjectOfType<YKMainScreen>();
            if (main != null && main.m_pPlayer != null)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "kid at ({0:F2}, {1:F2}){2}",
                    main.m_pPlayer.transform.position.x, main.m_pPlayer.transform.position.y, main.InStep ? "  on the steps" : ""));
            }
            List<string> panels = new List<string>();
            foreach (GameObject panel in Scenes.Panels)
            {
                // Destroyed panels compare equal to null and are skipped.
                if (panel != null && panel.activeInHierarchy)
                {
                    panels.Add(panel.name);
                }
            }
            sb.AppendLine("open: " + (panels.Count > 0 ? string.Join(", ", panels) : "-"));
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text) && Visible(text))
                {
                    // Line breaks become " | ", so each text stays on one output line.
                    sb.AppendLine("  " + Scenes.PathOf(text.transform) + ": " + text.text.Replace("\n", " | "));
                }
            }
            // Drops the final line break.
            return sb.ToString().TrimEnd();
        }
    }
}
