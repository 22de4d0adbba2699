/*
 * Provides a screenless Xamarin.Forms platform for running the app in a console. PlatformServices
 * answers the framework's platform queries with fixed values, runs main-thread work inline and
 * runs timers on System.Threading timers. AppStorage maps the app's isolated storage onto a temp
 * folder. SystemResourcesProvider supplies an empty resource dictionary. Program.Start installs
 * the services and registers the provider before the app is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValbeVan.StoreFront.Example
{
    /// <summary>
    /// The phone platform's services for Xamarin.Forms: pages lay out as on Android; nothing is drawn
    /// and web addresses are not fetched.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// Returning false tells Forms no marshalling is needed. This pairs with
        /// BeginInvokeOnMainThread, which runs the action synchronously on the calling thread.
        /// </summary>
        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => action();

        /// <summary>
        /// Forms asks for a ticker to drive animations, so starting an animation on this platform
        /// throws.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException("No animations without a screen.");

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        /// <summary>
        /// Returns the MD5 of the input's UTF-8 bytes as lower-case hex: 16 bytes become 32
        /// characters.
        /// </summary>
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Point sizes per named size. Any other value, including Default, falls back to 14, the
        /// same as Small. targetElementType and useOldSizes are ignored.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        /// <summary>
        /// A default SizeRequest has zero request and minimum sizes, so native measurement reports
        /// every view as empty.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("Web addresses are not fetched: " + uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Opening a link only prints it to the console.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        public void QuitApplication()
        {
        }

        /// <summary>
        /// timer is declared before it is assigned so the lambda can dispose it. The callback first
        /// fires after one interval, then repeats every interval until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
        }
    }

    /// <summary>
    /// The app's own storage (Xamarin.Forms keeps its image cache there): a folder in the temp directory.
    /// </summary>
    public class AppStorage : IIsolatedStorageFile
    {
        /// <summary>
        /// A fixed folder under the user's temp path, the same on every run, so files written there
        /// remain until the temp folder is cleared.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "ValbeVan.StoreFront");

        /// <summary>
        /// Every member below resolves its path against root through this helper.
        /// </summary>
        string Full(string path) => Path.Combine(root, path);

        /// <summary>
        /// CreateDirectory also creates missing parent folders and does nothing if the folder
        /// exists. The returned DirectoryInfo only fills the Task.
        /// </summary>
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        /// <summary>
        /// GetLastWriteTimeUtc returns UTC, so the resulting offset is zero.
        /// </summary>
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        /// <summary>
        /// Sharing defaults to FileShare.Read, so other handles may read the file while it is open
        /// but not write to it.
        /// </summary>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        /// <summary>
        /// The FileStream opens synchronously before the completed Task is returned. The caller
        /// disposes the stream.
        /// </summary>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Registered by Program.Start. When Forms asks for system resources it gets an empty
    /// dictionary, so no built-in styles exist.
    /// </summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
