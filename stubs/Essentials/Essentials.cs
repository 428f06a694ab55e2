// Stands in for Xamarin.Essentials on the phone: only the members the app calls, answered from this
// machine. MOTON_OFFLINE=1 (or the host's --offline) makes the phone have no network.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("MotonQasida.Host")]

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                // Unlike the platform check, this never tests whether the internet can be reached:
                // any up interface other than loopback counts as Internet.
                if (Environment.GetEnvironmentVariable("MOTON_OFFLINE") == "1")
                    return NetworkAccess.None;
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).ToList();
                if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    return NetworkAccess.Internet;
                return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }

    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        // The host points this at its screen.
        internal static Action<string> Print = Console.WriteLine;

        public static Task RequestAsync(ShareTextRequest request)
        {
            // No share sheet opens; the request is only printed, and the task completes at once.
            Print("* share [" + request.Title + "]: " + string.Join(" ", new[] { request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s))));
            return Task.CompletedTask;
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        static string Dmi(string file, string other)
        {
            try { return File.ReadAllText("/sys/class/dmi/id/" + file).Trim(); } catch { return other; }
        }
        public static string Manufacturer => Dmi("sys_vendor", "Linux");
        public static string Model => Dmi("product_name", System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString());
        public static string Name => Environment.MachineName;
        public static string VersionString => Environment.OSVersion.Version.ToString();
        // The host plays an Android phone (Device.RuntimePlatform), not a real one.
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
