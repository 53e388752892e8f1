// Stand-in for XNA Framework's XACT audio: the banks keep their paths and read nothing, and cues
// play nothing.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine : IDisposable
    {
        public string path;
        /// <summary>
        /// The settings file is only stored, not read or checked, unlike XNA's AudioEngine, which
        /// loads it when constructed.
        /// </summary>
        public AudioEngine(string settingsFile) { path = settingsFile; }
        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public string path;
        public WaveBank(AudioEngine engine, string waveBankFile) { path = waveBankFile; }
        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public string path;
        public SoundBank(AudioEngine engine, string soundBankFile) { path = soundBankFile; }
        public Cue GetCue(string name) { return new Cue(name); }
        public void Dispose() { }
    }

    public class Cue
    {
        public string Name;
        internal Cue(string name) { Name = name; }
        public void Play() { }
        public void Stop(AudioStopOptions options) { }
    }
}
