// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Input): not XNA itself; holds only what this game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Stand-in only (not in XNA): text commands, one per line, that drive pad One and the simulated system.
    /// Each Game.Tick advances the queue by one frame; when the current command's frames are used up the next
    /// line is taken. Lines: button names (Buttons enum, any case) held together, optionally followed by seconds;
    /// "wait S"; "disconnect", "connect", "signout", "signin", "removestorage", "deactivate", "activate".
    /// </summary>
    public static class InputCommands
    {
        sealed class Command
        {
            public Buttons Buttons;
            public int Frames = 1;
            public Action<Game> Effect;
        }

        static readonly object sync = new object();
        static readonly Queue<string> lines = new Queue<string>();
        static int framesLeft;
        static Buttons held;
        static bool padConnected = true;
        static bool inputEnded;
        static Thread reader;

        public static void Enqueue(string line)
        {
            lock (sync)
                lines.Enqueue(line ?? "");
        }

        internal static bool PadConnected { get { lock (sync) return padConnected; } }
        internal static Buttons Held { get { lock (sync) return held; } }

        /// <summary>Standard input has ended and every command has been used up.</summary>
        internal static bool InputFinished { get { lock (sync) return inputEnded && lines.Count == 0 && framesLeft == 0; } }

        internal static void StartReader()
        {
            if (reader != null)
                return;
            reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    Enqueue(line);
                lock (sync)
                    inputEnded = true;
            });
            reader.IsBackground = true;
            reader.Start();
        }

        internal static void AdvanceFrame(Game game)
        {
            Action<Game> effect = null;
            lock (sync)
            {
                // The tick that takes a new line counts as that line's first frame, so a command
                // holds its buttons for exactly Frames ticks; once no line is left, held becomes
                // 0.
                if (framesLeft == 0)
                {
                    held = 0;
                    while (lines.Count > 0)
                    {
                        string line = lines.Dequeue();
                        if (line.Trim().Length == 0)
                            continue;
                        Command command = Parse(line);
                        if (command == null)
                        {
                            Console.Error.WriteLine("unknown command: " + line);
                            continue;
                        }
                        held = command.Buttons;
                        framesLeft = command.Frames;
                        effect = command.Effect;
                        break;
                    }
                }
                if (framesLeft > 0)
                    framesLeft--;
            }
            // Outside the lock: the effects raise events into game code.
            if (effect != null)
                effect(game);
        }

        static void SetPad(bool connected)
        {
            lock (sync)
                padConnected = connected;
        }

        static Command Parse(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // AdvanceFrame skips blank lines before calling this, so words has at least one entry.
            string first = words[0].ToLowerInvariant();
            if (words.Length == 1)
            {
                switch (first)
                {
                    case "disconnect": return new Command { Effect = g => SetPad(false) };
                    case "connect": return new Command { Effect = g => SetPad(true) };
                    case "signout": return new Command { Effect = g => SignedInGamer.SignOutPlayerOne() };
                    case "signin": return new Command { Effect = g => SignedInGamer.SignInPlayerOne() };
                    case "removestorage": return new Command { Effect = g => StorageDevice.RemoveDevice() };
                    case "deactivate": return new Command { Effect = g => g.SetActive(false) };
                    case "activate": return new Command { Effect = g => g.SetActive(true) };
                }
            }

            int frames;
            if (first == "wait")
                return words.Length == 2 && TryFrames(words[1], out frames) ? new Command { Frames = frames } : null;

            Command command = new Command();
            int count = words.Length;
            // A final number is read as seconds, so "A B 0.5" holds A and B for 30 frames; a line
            // that is only a number is an unknown command.
            if (count > 1 && TryFrames(words[count - 1], out frames))
            {
                command.Frames = frames;
                count--;
            }
            for (int i = 0; i < count; i++)
            {
                Buttons button;
                if (!TryButton(words[i], out button))
                    return null;
                command.Buttons |= button;
            }
            return command;
        }

        static bool TryFrames(string text, out int frames)
        {
            frames = 0;
            double seconds;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || double.IsNaN(seconds) || double.IsInfinity(seconds))
                return false;
            // Seconds become frames at sixty a second, rounded half away from zero and at least 1:
            // 0.01 s gives 0.6, so 1 frame, and zero or negative seconds also give 1.
            double f = Math.Round(seconds * 60.0, MidpointRounding.AwayFromZero);
            frames = (int)Math.Max(1.0, Math.Min(f, int.MaxValue));
            return true;
        }

        static bool TryButton(string text, out Buttons button)
        {
            foreach (Buttons b in Enum.GetValues(typeof(Buttons)))
            {
                if (string.Equals(b.ToString(), text, StringComparison.OrdinalIgnoreCase))
                {
                    button = b;
                    return true;
                }
            }
            button = 0;
            return false;
        }
    }
}
