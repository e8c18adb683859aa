// Stand-in for Xamarin.Forms (not available here), written for this project: a small XAML loader for embedded .xaml files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath) { FilePath = filePath; }
        public string FilePath { get; }
    }

    public static class Extensions
    {
        internal const string FormsNs = "http://xamarin.com/schemas/2014/forms", XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var asm = callingType.Assembly;
            foreach (var name in asm.GetManifestResourceNames())
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                XDocument doc;
                using (var s = asm.GetManifestResourceStream(name)) doc = XDocument.Load(s, LoadOptions.SetLineInfo);
                if ((string)doc.Root.Attribute(XName.Get("Class", XNs)) != callingType.FullName) continue;
                new XamlLoader(asm, name).Load(view, doc.Root);
                return view;
            }
            throw new InvalidOperationException($"No embedded .xaml with x:Class=\"{callingType.FullName}\" in {asm.GetName().Name}");
        }
    }

    sealed class XamlLoader
    {
        readonly Assembly assembly;
        readonly string resource;
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        readonly List<Action> deferred = new List<Action>();

        public XamlLoader(Assembly assembly, string resource) { this.assembly = assembly; this.resource = resource; }

        public void Load(object root, XElement element)
        {
            if (root is Element e) NameScope.Set(e, names);
            Fill(root, element);
            foreach (var action in deferred) action();
        }

        void Fill(object target, XElement element)
        {
            foreach (var a in element.Attributes()) if (!a.IsNamespaceDeclaration) Attribute(target, a);
            foreach (var c in element.Elements())
            {
                // Property elements such as Grid.RowDefinitions are skipped without any error
                // here, while Xamarin.Forms sets them.
                if (c.Name.LocalName.Contains('.')) continue;
                var type = Resolve(c.Name) ?? throw Error(c, $"unknown type {c.Name}");
                var child = Activator.CreateInstance(type);
                Fill(child, c);
                var content = Reflect.Property(target.GetType(), "Content");
                if (content != null && content.CanWrite && content.PropertyType.IsInstanceOfType(child)) content.SetValue(target, child);
                else if (target is Layout<View> layout && child is View view) layout.Children.Add(view);
                else throw Error(c, $"{target.GetType().Name} cannot hold a {type.Name}");
            }
        }

        void Attribute(object target, XAttribute a)
        {
            string ns = a.Name.NamespaceName, name = a.Name.LocalName, text = a.Value.Trim();
            if (ns == Extensions.XNs)
            {
                if (name == "Name")
                {
                    names[text] = target;
                    if (target is Element e) e.StyleId = text;
                }
                return;
            }
            BindableProperty bp;
            PropertyInfo pi = null;
            int dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                var owner = Resolve(XName.Get(name.Substring(0, dot), ns == "" ? a.Parent.GetDefaultNamespace().NamespaceName : ns))
                    ?? throw Error(a, $"unknown type in {a.Name}");
                bp = Reflect.Bindable(owner, name.Substring(dot + 1)) ?? throw Error(a, $"no attached property {name}");
            }
            else
            {
                bp = Reflect.Bindable(target.GetType(), name);
                pi = Reflect.Property(target.GetType(), name);
                if (pi != null && !pi.CanWrite) pi = null;
                if (bp == null && pi == null) throw Error(a, $"no property {name} on {target.GetType().Name}");
            }
            // Only Binding with an x:Reference source is accepted; Xamarin.Forms also has
            // StaticResource, DynamicResource and other extensions, and a Binding without Source
            // there binds to BindingContext.
            if (text.StartsWith("{"))
            {
                // {Binding Path, Source={x:Reference name}}, applied once the whole tree is built.
                var (kind, args) = Markup(text, a);
                if (kind != "Binding" || bp == null || !(target is BindableObject bo)) throw Error(a, $"unsupported markup on {name}");
                var (reference, refArgs) = Markup(Arg(args, "Source", false) ?? throw Error(a, "a Binding needs Source={x:Reference name}"), a);
                string sourceName = Arg(refArgs, "Name") ?? "";
                if (reference != "x:Reference") throw Error(a, $"unsupported markup {reference}");
                deferred.Add(() =>
                {
                    if (!names.TryGetValue(sourceName, out var source)) throw Error(a, $"no element named {sourceName}");
                    bo.SetBinding(bp, new Binding(Arg(args, "Path"), source));
                });
                return;
            }
            var value = Convert(text, pi?.PropertyType ?? bp.ReturnType, a);
            if (pi != null) pi.SetValue(target, value);
            else ((BindableObject)target).SetValue(bp, value);
        }

        static string Arg(List<KeyValuePair<string, string>> args, string key, bool positional = true)
        {
            foreach (var kv in args) if (kv.Key == key || (positional && kv.Key == null)) return kv.Value;
            return null;
        }

        (string, List<KeyValuePair<string, string>>) Markup(string text, XObject at)
        {
            if (!text.EndsWith("}")) throw Error(at, $"bad markup {text}");
            var body = text.Substring(1, text.Length - 2).Trim();
            int space = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            var kind = space < 0 ? body : body.Substring(0, space);
            var rest = space < 0 ? "" : body.Substring(space + 1);
            var args = new List<KeyValuePair<string, string>>();
            int depth = 0, start = 0;
            for (int i = 0; i <= rest.Length; i++)
            {
                if (i < rest.Length && rest[i] == '{') depth++;
                else if (i < rest.Length && rest[i] == '}') depth--;
                else if (i == rest.Length || (rest[i] == ',' && depth == 0))
                {
                    var part = rest.Substring(start, i - start).Trim();
                    start = i + 1;
                    if (part.Length == 0) continue;
                    int eq = part.IndexOf('='), brace = part.IndexOf('{');
                    if (eq > 0 && (brace < 0 || eq < brace)) args.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
                    else args.Add(new KeyValuePair<string, string>(null, part));
                }
            }
            return (kind, args);
        }

        Type Resolve(XName name)
        {
            string ns = name.NamespaceName, local = name.LocalName;
            if (ns == Extensions.FormsNs) return typeof(Element).Assembly.GetType("Xamarin.Forms." + local);
            if (!ns.StartsWith("clr-namespace:")) return null;
            var parts = ns.Substring("clr-namespace:".Length).Split(';');
            var full = parts[0].Trim() + "." + local;
            var type = assembly.GetType(full);
            if (type != null) return type;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((type = asm.GetType(full)) != null) return type;
            return null;
        }

        object Convert(string text, Type type, XObject at)
        {
            var u = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (u == typeof(string) || u == typeof(object)) return text;
                if (u.IsEnum) return Enum.Parse(u, text, true);
                if (u == typeof(bool)) return bool.Parse(text);
                if (u == typeof(Color))
                {
                    var named = typeof(Color).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                    return named != null ? named.GetValue(null) : Color.FromHex(text);
                }
                // Xamarin.Forms uses each type's TypeConverter at this point, so text for a type
                // that Convert.ChangeType cannot handle fails here but can load there.
                return System.Convert.ChangeType(text, u, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException)
            {
                throw Error(at, $"cannot convert \"{text}\" to {u.Name}");
            }
        }

        /// <summary>
        /// Errors come out as InvalidOperationException here; Xamarin.Forms throws
        /// XamlParseException.
        /// </summary>
        Exception Error(XObject at, string message)
        {
            var li = (IXmlLineInfo)at;
            return new InvalidOperationException($"{resource}({li.LineNumber},{li.LinePosition}): {message}");
        }
    }
}
