/*
 * Stand-in for the phone's Xamarin.Forms platform: the platform services and system resources
 * that Xamarin.Forms needs before Application and bindings work, and a main-thread loop that runs
 * posted work until every started async operation (a command, a navigation) has finished.
 * Nothing is rendered.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TrafficAppXamarin.Host
{
    public class HeadlessPlatform : IPlatformServices
    {
        public static readonly MainLoop Loop = new MainLoop();

        // Makes the calling thread the main thread and sets up Xamarin.Forms for it.
        public static void Init()
        {
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new HeadlessPlatform();
            DependencyService.Register<SystemResources>();
        }

        public bool IsInvokeRequired => SynchronizationContext.Current != Loop;

        public string RuntimePlatform => "Headless";

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => Loop.Post(_ => action(), null);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14 + 2 * ((int)size - 3);

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }

    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            queue.Add(() => { });
        }

        // Runs posted work until none is queued and no async operation is still going.
        public void RunUntilIdle()
        {
            while (queue.TryTake(out var work) || operations > 0 && queue.TryTake(out work, TimeSpan.FromSeconds(30)))
                work();
            if (operations > 0)
                throw new TimeoutException("the app's work did not finish");
        }
    }
}
