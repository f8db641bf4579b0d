using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Host
{
    /// <summary>
    /// The start: plays Unity's part. Builds the main scene, then applies input lines from standard input,
    /// each followed by frames of the loop.
    /// </summary>
    public static class Program
    {
        public const float FrameTime = 0.05f;

        public static void Main(string[] args)
        {
            Scene.Build();
            Frames(3);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!Apply(line)) break;
            }
        }

        /// <summary>
        /// Applies one input line: key NAME, press NAME, release NAME, move X Y, click, rclick, down, up, hold,
        /// wheel STEPS, wait SECONDS, quit. Returns false on quit.
        /// </summary>
        public static bool Apply(string line)
        {
            string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            switch (parts[0])
            {
                case "key":
                    if (!Key(parts[1], true)) goto default;
                    Frames(1);
                    Key(parts[1], false);
                    Frames(2);
                    break;
                case "press":
                case "release":
                    if (!Key(parts[1], parts[0] == "press")) goto default;
                    Frames(2);
                    break;
                case "move":
                    InputStandIn.SetMousePosition(new Vector2(Number(parts[1]), Number(parts[2])));
                    Frames(2);
                    break;
                case "click":
                case "rclick":
                    int button = parts[0] == "click" ? 0 : 1;
                    InputStandIn.SetMouseButton(button, true);
                    Frames(1);
                    InputStandIn.SetMouseButton(button, false);
                    Frames(2);
                    break;
                case "down":
                case "up":
                    InputStandIn.SetMouseButton(0, parts[0] == "down");
                    Frames(2);
                    break;
                case "hold":
                    InputStandIn.SetMouseButton(0, true);
                    Frames((int)(1f / FrameTime));
                    InputStandIn.SetMouseButton(0, false);
                    Frames(2);
                    break;
                case "wheel":
                    int steps = (int)Number(parts[1]);
                    for (int i = 0; i < Math.Abs(steps); i++) InputStandIn.Scroll(Math.Sign(steps));   // a step each frame
                    Frames(Math.Abs(steps) + 2);
                    break;
                case "wait":
                    Frames((int)Math.Ceiling(Number(parts[1]) / FrameTime));
                    break;
                case "quit":
                    return false;
                default:
                    StandIn.Output("unknown input: " + line);
                    break;
            }
            return true;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                StandIn.Step(FrameTime);
                // A scene asked for with SceneManager.LoadScene is loaded once the frame is over, as Unity does.
                if (Scene.Reload) Scene.Build();
            }
        }

        // Presses or releases a key; false when the keyboard has no key of that name.
        static bool Key(string name, bool down)
        {
            try { if (down) InputStandIn.PressKey(name); else InputStandIn.ReleaseKey(name); }
            catch (ArgumentException) { return false; }
            return true;
        }

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    }
}
