// Stand-in for the slice of Xamarin.Android that the app uses; Android cannot run here. One thread plays the
// UI thread, SetContentView inflates the app's own layout file, and each change of a view is printed to
// standard output, which is the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public class Activity : Context
    {
        static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";
        readonly Dictionary<int, View> views = new Dictionary<int, View>();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Inflates Resources/layout/NAME.axml, shipped beside the app, where NAME is the field of the app's
        /// Resource.Layout that holds the id. Each view's id is the field of Resource.Id that android:id names.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            Type resource = GetType().Assembly.GetType(GetType().Namespace + ".Resource");
            string layout = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
            XDocument document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout + ".axml"));
            foreach (XElement element in document.Descendants())
            {
                string id = (string)element.Attribute(AndroidXml + "id");
                if (id == null)
                {
                    continue;
                }
                View view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(View));
                view.Name = id.Substring(id.IndexOf('/') + 1);
                views[(int)resource.GetNestedType("Id").GetField(view.Name).GetValue(null)] = view;
                string text = (string)element.Attribute(AndroidXml + "text");
                if (view is TextView textView && text != null)
                {
                    textView.Text = text;
                }
            }
        }

        public T FindViewById<T>(int id) where T : View => (T)views.GetValueOrDefault(id);

        public void RunOnUiThread(Action action)
        {
            if (MainThread.IsCurrent)
            {
                action();
            }
            else
            {
                MainThread.Post(action);
            }
        }
    }

    /// <summary>
    /// The host's side, as Android's Instrumentation: runs work on the UI thread and makes the lifecycle calls.
    /// </summary>
    public class Instrumentation
    {
        /// <summary>
        /// Runs the action on the UI thread and waits for it; what it throws is thrown here.
        /// </summary>
        public void RunOnMainSync(Action runner)
        {
            ExceptionDispatchInfo error = null;
            using ManualResetEventSlim done = new ManualResetEventSlim();
            MainThread.Post(() =>
            {
                try
                {
                    runner();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                done.Set();
            });
            done.Wait();
            error?.Throw();
        }

        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);

        public void CallActivityOnResume(Activity activity) => activity.OnResume();

        public void CallActivityOnPause(Activity activity) => activity.OnPause();

        public void CallActivityOnDestroy(Activity activity) => activity.OnDestroy();
    }

    /// <summary>
    /// The UI thread: runs lifecycle calls, clicks and queued work one at a time, in order.
    /// </summary>
    static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = new Thread(() =>
        {
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                action();
            }
        }) { IsBackground = true, Name = "main" };

        static MainThread()
        {
            thread.Start();
        }

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Android merges the ids of libraries here; there are none to merge.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
        /// <summary>
        /// The name of the view's id in the layout, as the screen prints it.
        /// </summary>
        internal string Name;

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text;

        public string Text
        {
            get => text;
            set
            {
                text = value;
                Console.WriteLine(Name + ": " + value);
            }
        }
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
        public void SetImageBitmap(Bitmap bm) => Console.WriteLine(Name + ": bitmap " + bm.Width + "x" + bm.Height);
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config(4);
            public static readonly Config Alpha8 = new Config(1);

            internal readonly int BytesPerPixel;

            Config(int bytesPerPixel)
            {
                BytesPerPixel = bytesPerPixel;
            }
        }

        readonly byte[] pixels;

        Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            pixels = new byte[width * height * config.BytesPerPixel];
        }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);

        /// <summary>
        /// Copies all the bitmap's pixels from the buffer, which must hold at least that many bytes.
        /// </summary>
        public void CopyPixelsFromBuffer(Java.Nio.ByteBuffer src)
        {
            if (src.Length < pixels.Length)
            {
                throw new ArgumentException("Buffer not large enough for pixels");
            }
            Array.Copy(src.Array, src.Offset, pixels, 0, pixels.Length);
        }
    }
}

// src/ imports these namespaces; nothing in them is called.
namespace Android.Hardware.Usb
{
    static class Namespace
    {
    }
}

namespace Android.Preferences
{
    static class Namespace
    {
    }
}
