// Stands in for Silverlight 2's runtime: dependency objects, elements, their layout and mouse events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum GridUnitType { Auto, Pixel, Star }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type) : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public class DependencyProperty
    {
        internal readonly Type m_Type;

        internal DependencyProperty(Type type)
        {
            m_Type = type;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_Values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get { return Deployment.Current.m_Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // An unset property reads as null here, which Grid.GetRow and GetColumn turn into 0.
            // Silverlight returns the property's default value.
            return m_Values.TryGetValue(dp, out value) ? value : null;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // The value is not checked against the property's type here. Silverlight throws on a
            // value of the wrong type.
            m_Values[dp] = value;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public abstract class UIElement : DependencyObject
    {
        protected UIElement()
        {
            Opacity = 1;
        }

        public Visibility Visibility { get; set; }

        public double Opacity { get; set; }

        public Transform RenderTransform { get; set; }

        public bool UseLayoutRounding { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        internal virtual IEnumerable<UIElement> LogicalChildren { get { return Enumerable.Empty<UIElement>(); } }

        internal virtual void RaiseClick()
        {
            // These event args carry no pointer position and no Handled flag, unlike Silverlight's
            // MouseButtonEventArgs.
            if (MouseLeftButtonDown != null)
            {
                MouseLeftButtonDown(this, new MouseButtonEventArgs());
            }
        }

        internal void RaiseMouseEnter()
        {
            if (MouseEnter != null)
            {
                MouseEnter(this, new MouseEventArgs());
            }
        }

        internal void RaiseMouseLeave()
        {
            if (MouseLeave != null)
            {
                MouseLeave(this, new MouseEventArgs());
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The x:Names of the XAML that this element was loaded from, for FindName.
        /// </summary>
        internal Dictionary<string, object> m_NameScope;
        private bool m_Loaded;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
            Resources = new ResourceDictionary();
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public double ActualWidth { get; private set; }

        public double ActualHeight { get; private set; }

        public Thickness Margin { get; set; }

        public object Tag { get; set; }

        public string Name { get; set; }

        public ResourceDictionary Resources { get; set; }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        public object FindName(string name)
        {
            object found = null;
            if (m_NameScope != null)
            {
                m_NameScope.TryGetValue(name, out found);
            }
            return found;
        }

        protected virtual Size MeasureOverride(Size availableSize)
        {
            return new Size();
        }

        /// <summary>
        /// Lays out the tree from this root, then raises SizeChanged where a size changed.
        /// </summary>
        internal void UpdateLayout(Size availableSize)
        {
            var changes = new List<Action>();
            Layout(availableSize.Width, availableSize.Height, changes);
            foreach (Action change in changes)
            {
                Dispatcher.Invoke(change);
            }
        }

        /// <summary>
        /// An explicit Width or Height wins over the space given.
        /// </summary>
        internal void Layout(double width, double height, List<Action> changes)
        {
            // There is no measure or arrange by alignment here. An element without an explicit
            // size fills all the space it is given, whatever its content. In Silverlight a
            // non-stretched element takes the size its content asks for.
            var size = new Size(double.IsNaN(Width) ? width : Width, double.IsNaN(Height) ? height : Height);
            MeasureOverride(size);
            if (!m_Loaded)
            {
                m_Loaded = true;
                changes.Add(delegate
                {
                    if (Loaded != null)
                    {
                        Loaded(this, new RoutedEventArgs());
                    }
                });
            }
            if (size.Width != ActualWidth || size.Height != ActualHeight)
            {
                changes.Add(delegate
                {
                    if (SizeChanged != null)
                    {
                        SizeChanged(this, new SizeChangedEventArgs());
                    }
                });
            }
            ActualWidth = size.Width;
            ActualHeight = size.Height;
            ArrangeChildren(size, changes);
        }

        /// <summary>
        /// Gives each visible child this element's size less the child's Margin.
        /// </summary>
        internal virtual void ArrangeChildren(Size size, List<Action> changes)
        {
            foreach (FrameworkElement child in LogicalChildren.OfType<FrameworkElement>())
            {
                child.LayoutIn(size.Width, size.Height, changes);
            }
        }

        internal void LayoutIn(double width, double height, List<Action> changes)
        {
            if (Visibility == Visibility.Visible)
            {
                Layout(Math.Max(0, width - Margin.Left - Margin.Right), Math.Max(0, height - Margin.Top - Margin.Bottom), changes);
            }
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> m_Queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> m_Timers = new List<DispatcherTimer>();
        internal TimeSpan m_Now;

        public void BeginInvoke(Action a)
        {
            m_Queue.Enqueue(a);
        }

        /// <summary>
        /// An exception out of the call goes to Application.UnhandledException and, where no
        /// handler marks it handled, on to the host.
        /// </summary>
        internal void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(exception))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes the queued calls and each due tick in order on the dispatcher's own clock, without
        /// sleeping, and lays out the page. The clock goes at most one second on in one run, so a
        /// timer that never stops can't hang the host.
        /// </summary>
        internal void RunUntilIdle()
        {
            TimeSpan end = m_Now + TimeSpan.FromSeconds(1);
            while (true)
            {
                while (m_Queue.Count > 0)
                {
                    Invoke(m_Queue.Dequeue());
                }
                if (Application.Current != null)
                {
                    Application.Current.UpdateLayout();
                }
                if (m_Queue.Count > 0)
                {
                    continue;
                }

                DispatcherTimer next = m_Timers.OrderBy(t => t.m_Due).FirstOrDefault();
                if (next == null || next.m_Due > end)
                {
                    return;
                }
                m_Now = next.m_Due;
                next.m_Due += next.Interval;
                Invoke(next.RaiseTick);
            }
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher m_Dispatcher = Deployment.Current.Dispatcher;
        internal TimeSpan m_Due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            m_Due = m_Dispatcher.m_Now + Interval;
            if (!m_Dispatcher.m_Timers.Contains(this))
            {
                m_Dispatcher.m_Timers.Add(this);
            }
        }

        public void Stop()
        {
            m_Dispatcher.m_Timers.Remove(this);
        }

        internal void RaiseTick()
        {
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
