// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): not XNA itself; holds only what this game calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>XACT engine: checks that its settings file exists and keeps one AudioCategory per name. Plays nothing.</summary>
    public class AudioEngine
    {
        readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

        public AudioEngine(string settingsFile)
        {
            AudioFiles.Check(settingsFile);
        }

        public AudioCategory GetCategory(string name)
        {
            AudioCategory category;
            if (!categories.TryGetValue(name, out category))
            {
                category = new AudioCategory(name);
                categories.Add(name, category);
            }
            return category;
        }

        public void Update() { }
    }

    /// <summary>Keeps its volume and paused state.</summary>
    public class AudioCategory
    {
        internal AudioCategory(string name)
        {
            Name = name;
            Volume = 1f;
        }

        public string Name { get; private set; }
        internal float Volume { get; private set; }
        internal bool IsPaused { get; private set; }

        public void SetVolume(float volume) { Volume = volume; }
        public void Pause() { IsPaused = true; }
        public void Resume() { IsPaused = false; }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioFiles.Check(nonStreamingWaveBankFilename);
        }
    }

    /// <summary>Playing a cue prints "cue &lt;name&gt;" to standard output.</summary>
    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioFiles.Check(filename);
        }

        public void PlayCue(string name)
        {
            Console.WriteLine("cue " + name);
        }
    }

    static class AudioFiles
    {
        /// <summary>Resolves the path against AppContext.BaseDirectory and throws when the file is missing.</summary>
        internal static void Check(string file)
        {
            string path = Path.Combine(AppContext.BaseDirectory, file.Replace('\\', '/'));
            if (!File.Exists(path))
                throw new FileNotFoundException("Audio file not found: " + file, path);
        }
    }
}
