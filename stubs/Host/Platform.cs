// Stands in for the Xamarin.Forms platform of an Android phone: the UI thread (a queue the host runs
// until it is idle), timers, the animation ticker, system resources, and Application.Properties kept
// in a file (the phone's saved settings).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MotonQasida.Host
{
    /// <summary>
    /// Runs the app's UI thread on whichever thread calls RunUntilIdle. BeginInvokeOnMainThread and
    /// posts to the SynchronizationContext go into one queue. StartTimer adds timers that are due
    /// by Now, a clock that RunUntilIdle moves forward across short idle gaps. A timer whose
    /// callback returns true is added again one interval later. RunUntilIdle runs queued actions
    /// and due timers in turn and stops once the queue, the near timers and the thread pool have
    /// all gone quiet.
    /// </summary>
    public class Platform : IPlatformServices, ISystemResourcesProvider
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly List<(long due, long every, Func<bool> run)> timers = new List<(long, long, Func<bool>)>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly SynchronizationContext context;
        long skippedMs;
        Thread ui;
        public Action<string> Print = Console.WriteLine;

        public Platform() => context = new UiContext(this);

        // Milliseconds on the phone's clock: real time plus the short waits skipped while idle.
        public long Now => clock.ElapsedMilliseconds + Interlocked.Read(ref skippedMs);

        public void Clear()
        {
            while (queue.TryDequeue(out _)) { }
            lock (timers) timers.Clear();
        }

        // Runs the UI thread on the calling thread until queued work, timers due within a second and
        // background work are done; for `wait`, until realMs have passed as well.
        public void RunUntilIdle(long realMs = 0)
        {
            var old = SynchronizationContext.Current;
            ui = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                long end = clock.ElapsedMilliseconds + realMs, skipped = 0, completed = -1;
                int quiet = 0;
                while (true)
                {
                    if (queue.TryDequeue(out var action) || (action = DueTimer()) != null)
                    {
                        try { action(); }
                        catch (Exception e) { Print("! the app threw " + e.GetType().Name + ": " + e.Message); }
                        quiet = 0;
                        continue;
                    }
                    long next;
                    lock (timers) next = timers.Count == 0 ? long.MaxValue : timers.Min(t => t.due);
                    long left = end - clock.ElapsedMilliseconds;
                    if (left > 0) { signal.WaitOne((int)Math.Min(left, Math.Max(1, Math.Min(next - Now, 50)))); continue; }
                    long done = ThreadPool.CompletedWorkItemCount;
                    if (ThreadPool.PendingWorkItemCount > 0 || done != completed) quiet = 0;
                    completed = done;
                    if (++quiet < 6) { signal.WaitOne(5); continue; }
                    long skip = Math.Max(0, next - Now);
                    if (skip > 1000 || skipped > 5000) break;
                    skipped += skip;
                    Interlocked.Add(ref skippedMs, skip);
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        Action DueTimer()
        {
            lock (timers)
            {
                long now = Now;
                int i = timers.FindIndex(t => t.due <= now);
                if (i < 0) return null;
                var t = timers[i];
                timers.RemoveAt(i);
                return () => { if (t.run()) lock (timers) timers.Add((Now + t.every, t.every, t.run)); };
            }
        }

        public bool IsInvokeRequired => Thread.CurrentThread != ui;
        public void BeginInvokeOnMainThread(Action action) { queue.Enqueue(action); signal.Set(); }
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            long every = Math.Max(0, (long)interval.TotalMilliseconds);
            lock (timers) timers.Add((Now + every, every, callback));
            signal.Set();
        }
        public Ticker CreateTicker() => new HostTicker(this);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Caption => 12, _ => 17 };
        public Color GetNamedColor(string name) => Color.Default;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// This throws, whereas Xamarin.Forms on Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// The link is only printed, whereas Android opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Print("* open link: " + uri);
        public string RuntimePlatform => Device.Android;
        public void QuitApplication() => Print("* the app quits");
        /// <summary>
        /// Every view measures 100 by 40 whatever the constraints, whereas on Android the native
        /// view is measured against them.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
        /// <summary>
        /// This dictionary is empty, whereas on Android it holds the Device.Styles entries.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        class UiContext : SynchronizationContext
        {
            readonly Platform platform;
            public UiContext(Platform platform) => this.platform = platform;
            public override void Post(SendOrPostCallback d, object state) => platform.BeginInvokeOnMainThread(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        // Animations end at their first frame, so the screen shows where they end.
        class HostTicker : Ticker
        {
            readonly Platform platform;
            bool on;
            public HostTicker(Platform platform) => this.platform = platform;
            protected override void EnableTimer()
            {
                on = true;
                platform.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (on) SendSignals(100000); return on; });
            }
            protected override void DisableTimer() => on = false;
        }
    }

    public class PhoneScreen : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    // Application.Properties as one JSON file: key -> [type, value].
    public class SavedSettings : IDeserializer
    {
        readonly string file;
        public SavedSettings(string file) => this.file = file;

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            if (File.Exists(file))
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)))
                    result[kv.Key] = Convert.ChangeType(kv.Value[1], Type.GetType(kv.Value[0]), CultureInfo.InvariantCulture);
            return Task.FromResult(result);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var saved = properties.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key,
                kv => new[] { kv.Value.GetType().FullName, Convert.ToString(kv.Value, CultureInfo.InvariantCulture) });
            File.WriteAllText(file, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            return Task.CompletedTask;
        }
    }
}
