/*
 * Offers the same playback controls as IAudio, but PlayAudioFile also takes StartPayetNum, a
 * GotoBayt flag and a TimeDurations string.
 */
namespace MotonQasida.Interfaces
{
    public interface IAudioManagerNew
    {
        void PlayAudioFile(string fileName, int StartPayetNum, bool GotoBayt, string TimeDurations);
        void Stop();
        void Pause();
        bool Resume();
        bool IsPlaying();
        void LoadSpeed();
    }
}
