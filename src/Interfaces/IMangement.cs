/*
 * Declares device-level services: restarting the app, checking whether VoiceOver is running, and
 * reading a device ID string.
 */
namespace MotonQasida.Interfaces
{
    public interface IMangement
    {
        void RestartApp();
        bool IsVoiceOverRunning();
        string GetDeviceId();
    }
}
