/*
 * Builds filled music glyphs (treble clef, bass clef, sharp, flat, whole note) and a five-line
 * staff as geometry in one small shared coordinate space. Each shape comes from hard-coded points.
 * The extension methods at the end wrap the Silverlight path types: MoveTo sets a figure's start,
 * LineTo and CurveTo append segments, and AddLine adds one line child to a group. Callers get a
 * new geometry object from every call.
 */
using System.Windows;
using System.Windows.Media;

namespace PathGeneration
{
    static class PathGenerator
    {        
        /// <summary>
        /// Builds the clef from four figures. The body, secondary and lines2 figures each end
        /// exactly at their start point, so they read as closed outlines even though IsClosed is
        /// never set.
        /// </summary>
        static internal PathGeometry GetTrebleCleff()
        {
            PathGeometry path = new PathGeometry();

            PathFigure body = new PathFigure();
            body.MoveTo(0.49f, -0.258f);
            body.CurveTo(0.516f, -0.43f, 0.546f, -0.672f, 0.298f, -0.59f);
            body.CurveTo(0.404f, -0.58f, 0.432f, -0.436f, 0.32f, -0.398f);
            body.CurveTo(0.21f, -0.398f, 0.18f, -0.518f, 0.256f, -0.6f);
            body.CurveTo(0.29f, -0.622f, 0.31f, -0.63f, 0.338f, -0.638f);
            body.CurveTo(0.576f, -0.668f, 0.554f, -0.402f, 0.522f, -0.252f);
            body.CurveTo(0.892f, -0.126f, 0.746f, 0.314f, 0.442f, 0.236f);
            body.CurveTo(0.436f, 0.286f, 0.41f, 0.388f, 0.42f, 0.44f);
            body.CurveTo(0.43f, 0.49f, 0.484f, 0.558f, 0.51f, 0.606f);
            body.CurveTo(0.624f, 0.814f, 0.616f, 1.0f, 0.496f, 1.108f);
            body.CurveTo(0.41f, 1.118f, 0.348f, 0.888f, 0.348f, 0.744f);
            body.CurveTo(0.348f, 0.696f, 0.364f, 0.618f, 0.348f, 0.576f);
            body.CurveTo(0.332f, 0.53f, 0.29f, 0.482f, 0.264f, 0.44f);
            body.CurveTo(0.152f, 0.26f, 0.054f, 0.082f, 0.182f, -0.12f);
            // This curve ends back at the MoveTo point (0.49, -0.258), which closes the body
            // outline.
            body.CurveTo(0.256f, -0.238f, 0.358f, -0.258f, 0.49f, -0.258f);
            path.Figures.Add(body);

            PathFigure secondary = new PathFigure();
            secondary.MoveTo(0.394f, 0.622f);
            secondary.CurveTo(0.374f, 0.696f, 0.37f, 0.978f, 0.512f, 0.996f);
            secondary.CurveTo(0.666f, 0.948f, 0.454f, 0.668f, 0.394f, 0.622f);
            path.Figures.Add(secondary);

            PathFigure lines = new PathFigure();
            lines.MoveTo(0.382f, 0.398f);
            lines.LineTo(0.41f, 0.224f);
            lines.CurveTo(0.252f, 0.126f, 0.252f, -0.062f, 0.358f, -0.106f);
            lines.LineTo(0.372f, -0.088f);
            lines.CurveTo(0.284f, 0.004f, 0.346f, 0.132f, 0.424f, 0.136f);
            lines.LineTo(0.482f, -0.222f);
            lines.CurveTo(0.382f, -0.22f, 0.306f, -0.222f, 0.236f, -0.134f);
            lines.CurveTo(0.096f, 0.038f, 0.278f, 0.242f, 0.384f, 0.406f);
            path.Figures.Add(lines);

            PathFigure lines2 = new PathFigure();
            lines2.MoveTo(0.516f, -0.22f);
            lines2.LineTo(0.458f, 0.146f);
            lines2.CurveTo(0.678f, 0.176f, 0.744f, -0.146f, 0.516f, -0.22f);
            path.Figures.Add(lines2);

            return path;
        }

        /// <summary>
        /// Returns a group rather than a single path, because the two dots are separate
        /// EllipseGeometry children beside the body path.
        /// </summary>
        static internal GeometryGroup GetBassCleff()
        {
            GeometryGroup gg = new GeometryGroup();

            var cleff = new PathGeometry();

            PathFigure body = new PathFigure();
            body.MoveTo(0.058f, 0.075f);
            body.CurveTo(0.115f, 0.053f, 0.108f, 0.145f, 0.223f, 0.098f);
            body.CurveTo(0.292f, 0.052f, 0.278f, -0.057f, 0.173f, -0.072f);
            body.CurveTo(0.085f, -0.080f, 0.003f, -0.018f, 0.007f, 0.098f);
            body.CurveTo(0.045f, 0.262f, 0.238f, 0.288f, 0.343f, 0.250f);
            body.CurveTo(0.492f, 0.192f, 0.532f, 0.067f, 0.517f, -0.047f);
            body.CurveTo(0.497f, -0.292f, 0.072f, -0.522f, 0.017f, -0.535f);
            body.LineTo(0.007f, -0.512f);
            body.CurveTo(0.127f, -0.452f, 0.302f, -0.342f, 0.367f, -0.152f);
            body.CurveTo(0.437f, 0.045f, 0.377f, 0.187f, 0.275f, 0.227f);
            body.CurveTo(0.128f, 0.267f, 0.012f, 0.165f, 0.062f, 0.075f);

            cleff.Figures.Add(body);
            gg.Children.Add(cleff);

            // The dots sit at x 0.6, mirrored about y 0 at ±0.10, each with radius 0.0525. They
            // therefore span y 0.0475 to 0.1525 and -0.1525 to -0.0475, with a gap between them.
            gg.Children.Add(new EllipseGeometry()
                {
                    Center = new Point(0.6f, 0.10f),
                    RadiusX = 0.0525,
                    RadiusY = 0.0525f,
                });

            gg.Children.Add(new EllipseGeometry()
                {
                    Center = new Point(0.6f, -0.10f),
                    RadiusX = 0.0525,
                    RadiusY = 0.0525f,
                });

            return gg;
        }

        /// <summary>
        /// The sharp uses only straight segments in one figure. Its declared return type is the
        /// base Geometry class, unlike the other glyph methods.
        /// </summary>
        static internal Geometry GetSharp()
        {
            PathGeometry path = new PathGeometry();

            PathFigure body = new PathFigure();
            body.MoveTo(0.168f, 0.098f);
            body.LineTo(0.168f, -0.05f);
            body.LineTo(0.21f, -0.032f);
            body.LineTo(0.21f, -0.136f);
            body.LineTo(0.168f, -0.154f);
            body.LineTo(0.168f, -0.338f);
            body.LineTo(0.14f, -0.338f);
            body.LineTo(0.14f, -0.166f);
            body.LineTo(0.072f, -0.194f);
            body.LineTo(0.072f, -0.38f);
            body.LineTo(0.044f, -0.38f);
            body.LineTo(0.044f, -0.206f);
            body.LineTo(0.0f, -0.222f);
            body.LineTo(0.0f, -0.116f);
            body.LineTo(0.044f, -0.1f);
            body.LineTo(0.044f, 0.048f);
            body.LineTo(0.0f, 0.032f);
            body.LineTo(0.0f, 0.138f);
            body.LineTo(0.044f, 0.154f);
            body.LineTo(0.044f, 0.338f);
            body.LineTo(0.072f, 0.338f);
            body.LineTo(0.072f, 0.166f);
            body.LineTo(0.14f, 0.192f);
            body.LineTo(0.14f, 0.38f);
            body.LineTo(0.168f, 0.38f);
            body.LineTo(0.168f, 0.204f);
            body.LineTo(0.21f, 0.222f);
            body.LineTo(0.21f, 0.116f);
            // After returning to the start point, the same figure goes on to trace the inner
            // quadrilateral between x 0.072 and 0.14. Under the PathGeometry's default even-odd
            // fill, that area is enclosed twice and stays open.
            body.LineTo(0.168f, 0.098f);
            body.LineTo(0.14f, 0.088f);
            body.LineTo(0.072f, 0.06f);
            body.LineTo(0.072f, -0.088f);
            body.LineTo(0.14f, -0.06f);
            body.LineTo(0.14f, 0.088f);
            path.Figures.Add(body);

            return path;
        }

        /// <summary>
        /// Line segments form the narrow stem between x 0 and 0.027, running from y -0.193 to
        /// 0.483. Bezier curves form the bowl to its right.
        /// </summary>
        static internal PathGeometry GetFlat()
        {
            PathGeometry path = new PathGeometry();

            PathFigure body = new PathFigure();
            body.MoveTo(0.027f, 0.086f);
            body.LineTo(0.027f, 0.483f);
            body.LineTo(0f, 0.483f);
            body.LineTo(0f, -0.193f);
            body.CurveTo(0.012f, -0.186f, 0.07f, -0.139f, 0.097f, -0.119f);
            body.CurveTo(0.141f, -0.086f, 0.244f, -0.024f, 0.215f, 0.082f);
            body.CurveTo(0.165f, 0.204f, 0.027f, 0.087f, 0.027f, 0.086f);
            body.MoveTo(0.027f, 0.037f);
            body.LineTo(0.027f, -0.137f);
            body.CurveTo(0.032f, -0.14f, 0.206f, 0.029f, 0.12f, 0.09f);
            body.CurveTo(0.112f, 0.093f, 0.085f, 0.105f, 0.027f, 0.037f);
            path.Figures.Add(body);

            return path;
        }


        /// <summary>
        /// The second figure lies wholly inside the first, which spans x 0 to 0.405 and y ±0.127.
        /// Under the default even-odd fill it becomes the hollow of the note head rather than being
        /// filled.
        /// </summary>
        static internal PathGeometry GetWholeNote()
        {
            PathGeometry path = new PathGeometry();

            PathFigure first = new PathFigure();
            first.MoveTo(0.198f, 0.127f);
            first.CurveTo(0.293f, 0.127f, 0.402f, 0.087f, 0.405f, 0f);
            first.CurveTo(0.408f, -0.095f, 0.293f, -0.128f, 0.198f, -0.127f);
            first.CurveTo(0.107f, -0.125f, 0f, -0.087f, 0f, 0f);
            first.CurveTo(0.002f, 0.091f, 0.104f, 0.127f, 0.198f, 0.127f);
            path.Figures.Add(first);

            PathFigure second = new PathFigure();
            second.MoveTo(0.163f, 0.108f);
            second.CurveTo(0.225f, 0.124f, 0.27f, 0.065f, 0.281f, 0.001f);
            second.CurveTo(0.289f, -0.050f, 0.287f, -0.091f, 0.242f, -0.108f);
            second.CurveTo(0.186f, -0.125f, 0.147f, -0.075f, 0.130f, -0.023f);
            second.CurveTo(0.114f, 0.039f, 0.112f, 0.089f, 0.163f, 0.108f);
            path.Figures.Add(second);

            return path;
        }


        static internal GeometryGroup GetStaff()
        {
            GeometryGroup gg = new GeometryGroup();

            gg.AddLine(0.0f, -0.25f, 2.0f, -0.25f);
            gg.AddLine(0.0f, 0f, 2.0f, 0f);
            gg.AddLine(0.0f, 0.25f, 2.0f, 0.25f);
            gg.AddLine(0.0f, 0.5f, 2.0f, 0.5f);
            gg.AddLine(0.0f, 0.75f, 2.0f, 0.75f);

            return gg;
        }





        /// <summary>
        /// Adds one LineGeometry child per call, so each staff line stays a separate child of the
        /// group.
        /// </summary>
        static internal void AddLine(this GeometryGroup g, float x, float y, float x2, float y2)
        {
            g.Children.Add(new LineGeometry() { StartPoint = new Point(x, y), EndPoint = new Point(x2, y2) });
        }
        /// <summary>
        /// Sets only the figure's StartPoint and adds no segment, so it must come before the
        /// figure's segments. A later call replaces the start of that same figure rather than
        /// opening a new one.
        /// </summary>
        static internal void MoveTo(this PathFigure fig, float x, float y)
        {
            fig.StartPoint = new Point(x, y);
        }
        /// <summary>
        /// Appends a straight segment from the figure's current end point. The float arguments
        /// widen to double in Point, so 0.49f becomes about 0.4900000095.
        /// </summary>
        static internal void LineTo(this PathFigure fig, float x, float y)
        {
            fig.Segments.Add(new LineSegment() { Point = new Point(x, y) });
        }
        /// <summary>
        /// Appends a cubic Bezier from the current end point. (x1, y1) and (x2, y2) are the control
        /// points, and (x3, y3) is where the curve ends and the next segment begins.
        /// </summary>
        static internal void CurveTo(this PathFigure fig, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            fig.Segments.Add(new BezierSegment() { Point1 = new Point(x1, y1), Point2 = new Point(x2, y2), Point3 = new Point(x3, y3) });
        }

    }

}
