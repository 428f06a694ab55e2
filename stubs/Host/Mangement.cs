// Stands in for the phone's IMangement service (MotonQasida.Interfaces.IMangement): there is no
// screen reader here, the device id is kept beside the saved settings, and a restart starts the
// app's pages anew as a new process would.
using System;
using System.IO;
using MotonQasida.Interfaces;
using Xamarin.Forms;

namespace MotonQasida.Host
{
    public class Mangement : IMangement
    {
        readonly AppHost host;
        public Mangement(AppHost host) => this.host = host;

        public void RestartApp() => Device.BeginInvokeOnMainThread(host.Launch);

        public bool IsVoiceOverRunning() => false;

        public string GetDeviceId()
        {
            string file = Path.Combine(host.DataDir, "device-id");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file).Trim();
        }
    }
}
