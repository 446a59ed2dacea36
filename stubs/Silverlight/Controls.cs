// Stands in for Silverlight 2's runtime: controls, panels, text, shapes, popups and the media device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public enum MediaElementState { Closed, Stopped, Playing }

    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren { get { return new[] { Content }.Where(c => c != null); } }
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren { get { return new[] { Content }.OfType<UIElement>(); } }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal override void RaiseClick()
        {
            // MouseLeftButtonDown handlers run before Click here. In Silverlight a Button handles
            // that event itself, so handlers added with += don't run, and by default Click comes
            // on release.
            base.RaiseClick();
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren { get { return new[] { Child }.Where(c => c != null); } }
    }

    public abstract class Panel : FrameworkElement
    {
        private readonly List<UIElement> m_Children = new List<UIElement>();

        public List<UIElement> Children { get { return m_Children; } }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> LogicalChildren { get { return m_Children; } }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }

        /// <summary>
        /// Each child has the panel's size across the stack and its own size along it.
        /// </summary>
        internal override void ArrangeChildren(Size size, List<Action> changes)
        {
            foreach (FrameworkElement child in Children.OfType<FrameworkElement>())
            {
                bool horizontal = Orientation == Orientation.Horizontal;
                // A child that sets no size along the stack gets 0 there. Silverlight measures it
                // with unbounded space and gives it the size it asks for.
                child.LayoutIn(horizontal ? 0 : size.Width, horizontal ? size.Height : 0, changes);
            }
        }
    }

    public class RowDefinition : DependencyObject
    {
        public RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Height { get; set; }
    }

    public class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Width { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty(typeof(int));
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty(typeof(int));
        private readonly List<RowDefinition> m_RowDefinitions = new List<RowDefinition>();
        private readonly List<ColumnDefinition> m_ColumnDefinitions = new List<ColumnDefinition>();

        public List<RowDefinition> RowDefinitions { get { return m_RowDefinitions; } }

        public List<ColumnDefinition> ColumnDefinitions { get { return m_ColumnDefinitions; } }

        public static int GetRow(UIElement element)
        {
            return (int)(element.GetValue(RowProperty) ?? 0);
        }

        public static int GetColumn(UIElement element)
        {
            return (int)(element.GetValue(ColumnProperty) ?? 0);
        }

        /// <summary>
        /// Star rows and columns share what pixel and Auto ones leave; an Auto row takes the
        /// Height of its content, else 0. Each child gets its cell less its Margin.
        /// </summary>
        internal override void ArrangeChildren(Size size, List<Action> changes)
        {
            List<FrameworkElement> children = Children.OfType<FrameworkElement>().ToList();
            double[] heights = Share(m_RowDefinitions.Select(r => r.Height).ToList(), size.Height,
                i => children.Where(c => GetRow(c) == i && !double.IsNaN(c.Height)).Select(c => c.Height + c.Margin.Top + c.Margin.Bottom));
            double[] widths = Share(m_ColumnDefinitions.Select(c => c.Width).ToList(), size.Width,
                i => children.Where(c => GetColumn(c) == i && !double.IsNaN(c.Width)).Select(c => c.Width + c.Margin.Left + c.Margin.Right));
            foreach (FrameworkElement child in children)
            {
                child.LayoutIn(widths[GetColumn(child)], heights[GetRow(child)], changes);
            }
        }

        private static double[] Share(List<GridLength> lengths, double total, Func<int, IEnumerable<double>> contents)
        {
            if (lengths.Count == 0)
            {
                lengths.Add(new GridLength(1, GridUnitType.Star));
            }

            var sizes = new double[lengths.Count];
            double stars = 0;
            double left = total;
            for (int i = 0; i < lengths.Count; i++)
            {
                if (lengths[i].GridUnitType == GridUnitType.Star)
                {
                    stars += lengths[i].Value;
                }
                else
                {
                    // An Auto row or column here counts only the explicit Height or Width of its
                    // children (plus Margin). Silverlight measures each child's content, so text
                    // or nested panels without a set size still give it room.
                    sizes[i] = lengths[i].GridUnitType == GridUnitType.Auto ? contents(i).DefaultIfEmpty(0).Max() : lengths[i].Value;
                    left -= sizes[i];
                }
            }
            for (int i = 0; i < lengths.Count; i++)
            {
                if (lengths[i].GridUnitType == GridUnitType.Star)
                {
                    sizes[i] = Math.Max(0, left) * lengths[i].Value / stars;
                }
            }
            return sizes;
        }
    }

    public class TextBlock : FrameworkElement
    {
        private readonly List<Inline> m_Inlines = new List<Inline>();

        public List<Inline> Inlines { get { return m_Inlines; } }

        public Brush Foreground { get; set; }

        /// <summary>
        /// Reads and writes the runs; a LineBreak reads as a new line.
        /// </summary>
        public string Text
        {
            get { return string.Concat(m_Inlines.Select(i => i is Run ? ((Run)i).Text : "\n")); }
            set
            {
                m_Inlines.Clear();
                m_Inlines.Add(new Run { Text = value });
            }
        }
    }

    /// <summary>
    /// The sound device: says on the console what it is asked, naming a resource's sound.
    /// </summary>
    public class MediaElement : FrameworkElement
    {
        private Stream m_Source;

        public MediaElement()
        {
            AutoPlay = true;
        }

        public bool AutoPlay { get; set; }

        public MediaElementState CurrentState { get; private set; }

        public void SetSource(Stream stream)
        {
            // The state becomes Stopped at once, and AutoPlay is never acted on. In Silverlight
            // the source opens asynchronously, and with AutoPlay true it starts playing by itself.
            m_Source = stream;
            CurrentState = MediaElementState.Stopped;
        }

        public void Play()
        {
            CurrentState = MediaElementState.Playing;
            var resource = m_Source as ResourceStream;
            Console.WriteLine("Sound: plays " + (resource != null ? resource.m_Name : m_Source.Length + " bytes"));
        }

        public void Stop()
        {
            if (CurrentState == MediaElementState.Playing)
            {
                Console.WriteLine("Sound: stops");
                CurrentState = MediaElementState.Stopped;
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Shown while IsOpen, though it is in no page's tree; the host finds the open ones.
    /// </summary>
    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> s_Open = new List<Popup>();

        public UIElement Child { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        public bool IsOpen
        {
            get { return s_Open.Contains(this); }
            set
            {
                s_Open.Remove(this);
                if (value)
                {
                    s_Open.Add(this);
                }
            }
        }
    }
}

namespace System.Windows.Documents
{
    public abstract class Inline : DependencyObject
    {
    }

    public class Run : Inline
    {
        public string Text { get; set; }
    }

    public class LineBreak : Inline
    {
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
    }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}
