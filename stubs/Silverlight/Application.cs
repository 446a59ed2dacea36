// Stands in for Silverlight 2's runtime: the application, its deployment, its host and its resources.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup()
        {
            if (Startup != null)
            {
                Startup(this, new StartupEventArgs());
            }
        }

        internal void RaiseExit()
        {
            if (Exit != null)
            {
                Exit(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns whether a handler marked the exception handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            if (UnhandledException != null)
            {
                UnhandledException(this, args);
            }
            return args.Handled;
        }

        internal void UpdateLayout()
        {
            var root = RootVisual as FrameworkElement;
            if (root != null)
            {
                root.UpdateLayout(new Size(Host.Content.ActualWidth, Host.Content.ActualHeight));
            }
        }

        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            Stream stream = OpenResource(uriResource);
            // The content type is dropped, so this StreamResourceInfo has no ContentType, unlike
            // Silverlight's.
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            using (Stream stream = OpenResource(resourceLocator))
            {
                XamlLoader.Load(component, XElement.Load(stream));
            }
        }

        /// <summary>
        /// "Assembly;component/path", with or without a leading slash, names a resource of that
        /// assembly; null where it has none.
        /// </summary>
        private static Stream OpenResource(Uri uri)
        {
            // Only the "assembly;component/path" form is read here. Silverlight also resolves a
            // relative URI to a file in the application package.
            string text = uri.OriginalString.TrimStart('/');
            Assembly assembly = Assembly.Load(text.Substring(0, text.IndexOf(';')));
            string path = text.Substring(text.IndexOf('/') + 1);
            string name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                return null;
            }

            var stream = new ResourceStream(name);
            using (Stream resource = assembly.GetManifestResourceStream(name))
            {
                resource.CopyTo(stream);
            }
            stream.Position = 0;
            return stream;
        }
    }

    public class Deployment : DependencyObject
    {
        internal readonly Dispatcher m_Dispatcher = new Dispatcher();

        static Deployment()
        {
            Current = new Deployment();
        }

        /// <summary>
        /// The host makes a new one for each start.
        /// </summary>
        public static Deployment Current { get; internal set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        private readonly Content m_Content = new Content();

        public Content Content { get { return m_Content; } }
    }

    /// <summary>
    /// The plug-in's area of the page; the host gives its size and the screen's.
    /// </summary>
    public class Content
    {
        private bool m_IsFullScreen;
        internal Size m_PluginSize;
        internal Size m_ScreenSize;

        public bool IsFullScreen
        {
            get { return m_IsFullScreen; }
            set
            {
                m_IsFullScreen = value;
                // Any value is taken at any time, and no FullScreenChanged or Resized event
                // follows. Silverlight enters full screen only from user-initiated input and
                // raises those events.
                Console.WriteLine("Plug-in: full screen " + (value ? "on" : "off"));
            }
        }

        public double ActualWidth { get { return (m_IsFullScreen ? m_ScreenSize : m_PluginSize).Width; } }

        public double ActualHeight { get { return (m_IsFullScreen ? m_ScreenSize : m_PluginSize).Height; } }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }

    /// <summary>
    /// A resource's bytes with its name, so a device can say which resource it was given.
    /// </summary>
    internal class ResourceStream : MemoryStream
    {
        internal readonly string m_Name;

        internal ResourceStream(string name)
        {
            m_Name = name;
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow s_Window = new HtmlWindow();

        public static HtmlWindow Window { get { return s_Window; } }
    }

    /// <summary>
    /// The browser window: says on the console what it is asked.
    /// </summary>
    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri)
        {
            Console.WriteLine("Browser: goes to " + navigateToUri);
        }

        public object Eval(string code)
        {
            Console.WriteLine("Browser: runs " + code);
            // Always null here. Silverlight returns the result of the script.
            return null;
        }
    }
}
