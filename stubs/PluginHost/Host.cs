// Stands in for the Silverlight plug-in in its browser page: it creates App, raises Startup, shows
// RootVisual at 800 x 600, runs the dispatcher and delivers the mouse, as typed commands ask.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PluginHost
{
    public class Host
    {
        public static readonly Size PluginSize = new Size(800, 600);
        public static readonly Size ScreenSize = new Size(1280, 1024);
        private readonly Application m_App;

        public Host()
        {
            Deployment.Current = new Deployment();
            Popup.s_Open.Clear();
            m_App = new TwinNotesOnline.App();
            // The plug-in area is fixed at 800 x 600 here, while in Silverlight it follows the
            // size of the plug-in's element in the page.
            m_App.Host.Content.m_PluginSize = PluginSize;
            m_App.Host.Content.m_ScreenSize = ScreenSize;
            Dispatcher.Invoke(m_App.RaiseStartup);
            Dispatcher.RunUntilIdle();
        }

        public UIElement Root { get { return m_App.RootVisual; } }

        /// <summary>
        /// The open popups, which are in no page's tree.
        /// </summary>
        public IEnumerable<Popup> Popups { get { return Popup.s_Open.ToList(); } }

        private static Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public static void Main()
        {
            var host = new Host();
            Console.WriteLine("Host: the page is shown; commands: click, enter, leave and show, each with TEXT or NAME [INDEX].");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }
            Dispatcher.Invoke(host.m_App.RaiseExit);
        }

        /// <summary>
        /// Runs one command, then the dispatcher; an empty line only lets the dispatcher run.
        /// </summary>
        public void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string command = words.FirstOrDefault();
            string address = string.Join(" ", words.Skip(1));
            UIElement element = address == "" ? null : Find(address);
            if (command == "show" && address == "")
            {
                foreach (UIElement root in Roots())
                {
                    Show(root, "");
                }
            }
            else if (!new[] { "click", "enter", "leave", "show" }.Contains(command))
            {
                if (command != null)
                {
                    Console.WriteLine("Host: no such command: " + line);
                }
            }
            else if (element == null)
            {
                Console.WriteLine("Host: nothing visible is " + address);
            }
            else if (command == "show")
            {
                Show(element, "");
            }
            else
            {
                // The event is raised on the found element alone, with no hit test and no
                // bubbling. In Silverlight the mouse event comes from the element under the
                // pointer, and MouseLeftButtonDown bubbles up through its parents.
                Action mouse = command == "click" ? element.RaiseClick : command == "enter" ? element.RaiseMouseEnter : (Action)element.RaiseMouseLeave;
                Dispatcher.Invoke(mouse);
            }
            Dispatcher.RunUntilIdle();
        }

        public void Enter(UIElement element)
        {
            Dispatcher.Invoke(element.RaiseMouseEnter);
            Dispatcher.RunUntilIdle();
        }

        /// <summary>
        /// "NAME INDEX" is child INDEX of the element named NAME; else an element named so, else
        /// a TextBlock or Button showing that text. Only what is visible is found.
        /// </summary>
        public UIElement Find(string address)
        {
            string[] words = address.Split(' ');
            int index;
            if (words.Length > 1 && int.TryParse(words.Last(), out index))
            {
                UIElement parent = Find(string.Join(" ", words.Take(words.Length - 1)));
                UIElement child = parent == null ? null : parent.LogicalChildren.ElementAtOrDefault(index);
                return child != null && child.Visibility == Visibility.Visible ? child : null;
            }

            List<UIElement> visible = Roots().SelectMany(Visible).ToList();
            return visible.FirstOrDefault(e => e is FrameworkElement && ((FrameworkElement)e).Name == address)
                ?? visible.FirstOrDefault(e => Text(e) == address);
        }

        private IEnumerable<UIElement> Roots()
        {
            return new[] { m_App.RootVisual }.Concat(Popup.s_Open.Select(p => p.Child)).Where(r => r != null);
        }

        private static IEnumerable<UIElement> Visible(UIElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return Enumerable.Empty<UIElement>();
            }
            return new[] { element }.Concat(element.LogicalChildren.SelectMany(Visible));
        }

        private static string Text(UIElement element)
        {
            var textBlock = element as TextBlock;
            var control = element as ContentControl;
            return textBlock != null ? textBlock.Text : control != null ? control.Content as string : null;
        }

        /// <summary>
        /// One line an element: type, name, text, Collapsed, a shape's stroke colour, where a
        /// visible path's figure is and the offset where its RenderTransform moves it.
        /// </summary>
        private static void Show(UIElement element, string indent)
        {
            var line = new List<string> { indent + element.GetType().Name };
            var framework = element as FrameworkElement;
            if (framework != null && !string.IsNullOrEmpty(framework.Name))
            {
                line.Add(framework.Name);
            }
            string text = Text(element);
            if (text != null)
            {
                line.Add("\"" + text.Replace("\n", " / ") + "\"");
            }
            if (element.Visibility == Visibility.Collapsed)
            {
                line.Add("Collapsed");
            }
            var shape = element as Shape;
            if (shape != null && shape.Stroke is SolidColorBrush)
            {
                line.Add("stroke " + ColorName(((SolidColorBrush)shape.Stroke).Color));
            }
            // Where a visible path draws a figure moved by its own transform, such as a card's note.
            var path = element as Path;
            var group = path != null && path.Visibility == Visibility.Visible ? path.Data as GeometryGroup : null;
            if (group != null)
            {
                foreach (TranslateTransform at in group.Children.Select(g => g.Transform).OfType<TranslateTransform>())
                {
                    line.Add("figure at " + at.X + "," + at.Y);
                }
            }
            var move = element.RenderTransform as TranslateTransform;
            if (move != null && (move.X != 0 || move.Y != 0))
            {
                line.Add("moved " + move.X + "," + move.Y);
            }
            Console.WriteLine(string.Join(" ", line));
            foreach (UIElement child in element.LogicalChildren)
            {
                Show(child, indent + "  ");
            }
        }

        private static string ColorName(Color color)
        {
            var name = typeof(Colors).GetProperties().FirstOrDefault(p => p.GetValue(null).Equals(color));
            return name != null ? name.Name : color.ToString();
        }
    }
}
