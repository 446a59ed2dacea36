// Stands in for Silverlight 2's runtime: its XAML reader, which builds a component's tree at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] s_Namespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Documents",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Shapes"
        };
        private static readonly string[] s_ContentProperties = { "Content", "Child", "Children", "Inlines" };

        /// <summary>
        /// The root element is the component itself; every x:Name goes into its name scope.
        /// </summary>
        internal static void Load(object component, XElement root)
        {
            var scope = new Dictionary<string, object>();
            Fill(component, root, component, scope);
            var element = component as FrameworkElement;
            if (element != null)
            {
                element.m_NameScope = scope;
            }
        }

        private static void Fill(object target, XElement element, object root, Dictionary<string, object> scope)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                int dot = name.IndexOf('.');
                EventInfo handler = target.GetType().GetEvent(name);
                PropertyInfo property = target.GetType().GetProperty(name);
                // An attribute that names no event or property of the element is passed over here,
                // while Silverlight's XAML parser rejects an unknown attribute with a
                // XamlParseException.
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name")
                    {
                        scope[attribute.Value] = target;
                        if (target is FrameworkElement)
                        {
                            ((FrameworkElement)target).Name = attribute.Value;
                        }
                    }
                }
                else if (dot > 0)
                {
                    // An attached property, such as Grid.Row or Storyboard.TargetName.
                    Type owner = FindType(XName.Get(name.Substring(0, dot), element.GetDefaultNamespace().NamespaceName), root);
                    var dp = (DependencyProperty)owner.GetField(name.Substring(dot + 1) + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(dp, Convert(attribute.Value, dp.m_Type));
                }
                else if (handler != null)
                {
                    MethodInfo method = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, method));
                }
                else if (property != null)
                {
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
                // Anything else, such as fonts, cursor or alignment, only a renderer reads.
            }

            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    // A property element, such as Grid.RowDefinitions or Rectangle.RenderTransform.
                    PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                    foreach (XElement item in child.Elements())
                    {
                        Add(target, property, item, root, scope);
                    }
                }
                else
                {
                    PropertyInfo content = s_ContentProperties.Select(n => target.GetType().GetProperty(n)).First(p => p != null);
                    Add(target, content, child, root, scope);
                }
            }

            if (target is Storyboard)
            {
                ((Storyboard)target).m_NameScope = scope;
            }
        }

        /// <summary>
        /// Adds to a collection or a dictionary (under the item's x:Name or x:Key), else sets.
        /// </summary>
        private static void Add(object target, PropertyInfo property, XElement item, object root, Dictionary<string, object> scope)
        {
            object value = Activator.CreateInstance(FindType(item.Name, root));
            Fill(value, item, root, scope);
            object current = property.GetValue(target);
            if (current is IDictionary)
            {
                var key = (string)item.Attribute(XName.Get("Name", XamlNamespace)) ?? (string)item.Attribute(XName.Get("Key", XamlNamespace));
                ((IDictionary)current).Add(key, value);
            }
            else if (current is IList)
            {
                ((IList)current).Add(value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }

        /// <summary>
        /// The default namespace holds the stand-in's types; "clr-namespace:N" (";assembly=A") the
        /// types of N in the root's assembly or in A.
        /// </summary>
        private static Type FindType(XName name, object root)
        {
            const string clr = "clr-namespace:";
            if (name.NamespaceName.StartsWith(clr))
            {
                string[] parts = name.NamespaceName.Substring(clr.Length).Split(';');
                Assembly assembly = parts.Length > 1 ? Assembly.Load(parts[1].Substring("assembly=".Length)) : root.GetType().Assembly;
                return assembly.GetType(parts[0] + "." + name.LocalName, true);
            }

            Type type = s_Namespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            if (type == null)
            {
                // An unknown element ends the load with InvalidOperationException here, while
                // Silverlight's parser reports it as a XamlParseException.
                throw new InvalidOperationException("No XAML element " + name.LocalName);
            }
            return type;
        }

        private static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Thickness))
            {
                double[] n = text.Split(',').Select(s => double.Parse(s, invariant)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                return text.EndsWith("*")
                    ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), invariant), GridUnitType.Star)
                    : new GridLength(double.Parse(text, invariant), GridUnitType.Pixel);
            }
            if (type == typeof(Brush))
            {
                return new SolidColorBrush(ToColor(text));
            }
            if (type == typeof(Duration))
            {
                // Only a TimeSpan text is read, so "Automatic" and "Forever", which Silverlight
                // accepts for a Duration, fail here.
                return new Duration(TimeSpan.Parse(text, invariant));
            }
            return System.Convert.ChangeType(text, type, invariant);
        }

        /// <summary>
        /// A name of Colors, or #AARRGGBB, or #RRGGBB.
        /// </summary>
        private static Color ToColor(string text)
        {
            if (!text.StartsWith("#"))
            {
                return (Color)typeof(Colors).GetProperty(text).GetValue(null);
            }

            uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
            if (text.Length == 7)
            {
                argb |= 0xFF000000;
            }
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
