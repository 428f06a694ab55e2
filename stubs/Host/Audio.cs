// Stands in for the phone's two audio players, IAudio (old system: one file per verse) and
// IAudioManagerNew (new system: one file per text, started at a verse's second from its durations).
// There is no sound device: a played file counts as playing for its length at 128 kbit/s
// (16,000 bytes a second) in real time, can be paused, resumed and stopped, and what plays is
// printed.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using MotonQasida.GlobalVars;
using MotonQasida.Interfaces;

namespace MotonQasida.Host
{
    public class Audio : IAudio, IAudioManagerNew
    {
        readonly Action<string> print;
        readonly Stopwatch clock = new Stopwatch();
        string file;
        double length, at;

        public Audio(Action<string> print) => this.print = print;

        // Seconds into the file: where it started, plus the time played since (the clock stops
        // while paused).
        double Position => Math.Min(length, at + clock.Elapsed.TotalSeconds);
        string Name => Path.GetRelativePath(Vars.MP3Path, file);

        public void PlayAudioFile(string fileName) => PlayAudioFile(fileName, 1, false, "");

        public void PlayAudioFile(string fileName, int StartPayetNum, bool GotoBayt, string TimeDurations)
        {
            file = fileName;
            length = new FileInfo(fileName).Length / 16000.0;
            string[] starts = TimeDurations.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            at = GotoBayt && StartPayetNum >= 1 && StartPayetNum <= starts.Length ? double.Parse(starts[StartPayetNum - 1].Trim(), CultureInfo.InvariantCulture) : 0;
            clock.Restart();
            print($"* plays {Name} from {at:0.##} s of {length:0.##} s");
        }

        public void Stop()
        {
            if (file != null) print($"* stops {Name} at {Position:0.##} s");
            file = null;
            clock.Reset();
        }

        public void Pause()
        {
            if (!IsPlaying()) return;
            clock.Stop();
            print($"* pauses {Name} at {Position:0.##} s");
        }

        public bool Resume()
        {
            if (file == null || clock.IsRunning) return false;
            clock.Start();
            print($"* resumes {Name} at {Position:0.##} s");
            return true;
        }

        public bool IsPlaying() => file != null && clock.IsRunning && Position < length;

        // No speed setting on this machine.
        public void LoadSpeed() { }
    }
}
