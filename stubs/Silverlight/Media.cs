// Stands in for Silverlight 2's runtime: brushes, colours, geometries, transforms and storyboards.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        /// <summary>
        /// Only five colours are named here, so Host.ColorName prints any other colour as
        /// #AARRGGBB. Silverlight's Colors names more.
        /// </summary>
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }

        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }

        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }

        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class Transform : DependencyObject
    {
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    public class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
    }

    public class TransformGroup : Transform
    {
        private readonly List<Transform> m_Children = new List<Transform>();

        public List<Transform> Children { get { return m_Children; } }
    }

    public abstract class Geometry : DependencyObject
    {
        public Transform Transform { get; set; }
    }

    public class GeometryGroup : Geometry
    {
        private readonly List<Geometry> m_Children = new List<Geometry>();

        public List<Geometry> Children { get { return m_Children; } }
    }

    public class LineGeometry : Geometry
    {
        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }
    }

    public class EllipseGeometry : Geometry
    {
        public Point Center { get; set; }

        public double RadiusX { get; set; }

        public double RadiusY { get; set; }
    }

    public class PathGeometry : Geometry
    {
        private readonly List<PathFigure> m_Figures = new List<PathFigure>();

        public List<PathFigure> Figures { get { return m_Figures; } }
    }

    public class PathFigure : DependencyObject
    {
        private readonly List<PathSegment> m_Segments = new List<PathSegment>();

        public Point StartPoint { get; set; }

        public List<PathSegment> Segments { get { return m_Segments; } }
    }

    public abstract class PathSegment : DependencyObject
    {
    }

    public class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public class BezierSegment : PathSegment
    {
        public Point Point1 { get; set; }

        public Point Point2 { get; set; }

        public Point Point3 { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    /// <summary>
    /// Not animated over time: Begin sets each target to its To at once, Stop puts the old values
    /// back.
    /// </summary>
    public class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty = new DependencyProperty(typeof(string));
        public static readonly DependencyProperty TargetPropertyProperty = new DependencyProperty(typeof(string));
        private readonly List<Timeline> m_Children = new List<Timeline>();
        private readonly List<Action> m_Restore = new List<Action>();
        /// <summary>
        /// The names of the XAML that the storyboard was loaded from, where TargetName is found.
        /// </summary>
        internal Dictionary<string, object> m_NameScope;

        public List<Timeline> Children { get { return m_Children; } }

        /// <summary>
        /// Duration is never read, and there is no Completed event to raise. Silverlight raises
        /// Completed when the timeline ends.
        /// </summary>
        public void Begin()
        {
            Stop();
            foreach (DoubleAnimation animation in m_Children)
            {
                object target = m_NameScope[(string)animation.GetValue(TargetNameProperty)];
                PropertyInfo property = target.GetType().GetProperty((string)animation.GetValue(TargetPropertyProperty));
                object old = property.GetValue(target);
                m_Restore.Insert(0, delegate { property.SetValue(target, old); });
                if (animation.To.HasValue)
                {
                    property.SetValue(target, animation.To.Value);
                }
            }
        }

        public void Stop()
        {
            foreach (Action restore in m_Restore)
            {
                restore();
            }
            m_Restore.Clear();
        }
    }
}
