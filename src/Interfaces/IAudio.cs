/*
 * Declares playback controls for a named audio file: play, pause, resume, stop, playing status and
 * speed loading.
 */
namespace MotonQasida.Interfaces
{
    public interface IAudio
    {
        void PlayAudioFile(string fileName);
        void Stop();
        void Pause();
        bool Resume();
        bool IsPlaying();
        void LoadSpeed();
    }
}
