// The start: boots the stand-in on the game, builds the first scene (or a job's objects) and runs frames,
// taking the player's keys from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class Program
    {
        /// <summary>Frames run after each line of input (half a second at 60 frames a second).</summary>
        public const int FramesPerLine = 30;

        public static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                if (args[0] == "list") { foreach (var name in Jobs.Names) Console.WriteLine(name); return 0; }
                return Jobs.Run(args[0], args.Skip(1).ToArray(), Console.In, Console.Out);
            }
            TitleScene.Start();
            Play(Console.In, Console.Out);
            return 0;
        }

        /// <summary>Runs frames, one batch per line of input: a key or control to press, or "dump" (or a line the job's
        /// <paramref name="command"/> takes: it returns true). Ends at end of input or on quit.</summary>
        public static void Play(TextReader input, TextWriter output, Func<string, bool> command = null)
        {
            PlayerLoopRunner.RunFrames(FramesPerLine);
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) { }
                else if (line == "dump") Dump(output);
                else if (line.StartsWith("wait "))
                {
                    float seconds = 0;
                    try { seconds = float.Parse(line.Substring(5)); } catch (FormatException e) { output.WriteLine($"{line}: refused, {e.Message}"); }
                    PlayerLoopRunner.RunSeconds(seconds);
                }
                else if (command != null && command(line)) { }
                else
                {
                    try { InputSystem.QueueKey(line); }
                    catch (ArgumentException e) { output.WriteLine(e.Message); }
                }
                PlayerLoopRunner.RunFrames(FramesPerLine);
            }
            if (Application.quitRequested) output.WriteLine("[quit]");
        }

        /// <summary>The screen's stand-in: prints the text of every visible UI text component, in hierarchy order; "> " marks
        /// the text of the selected object.</summary>
        public static void Dump(TextWriter output)
        {
            foreach (var text in ScreenTexts()) output.WriteLine(text);
        }

        public static string[] ScreenTexts()
        {
            var selected = UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject;
            return UnityEngine.Object.FindObjectsOfType<Component>()
                .Where(c => c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy)
                .Where(c => c.GetType().Namespace is "UnityEngine.UI" or "TMPro" && Visible(c))
                .Select(c => (c, text: c.GetType().GetProperty("text")?.GetValue(c) as string))
                .Where(t => !string.IsNullOrEmpty(t.text))
                .Select(t => selected != null && t.c.transform.IsChildOf(selected.transform) ? "> " + t.text : t.text)
                .ToArray();
        }

        /// <summary>Not faded out: neither the graphic's colour nor an enclosing canvas group is fully transparent.</summary>
        static bool Visible(Component c) => !(c is UnityEngine.UI.Graphic g && g.color.a <= 0f)
            && c.GetComponentsInParent<CanvasGroup>().All(group => group.alpha > 0f);
    }
}
