// Stand-in for Xamarin.Forms (not available here), written for this project: the element tree, views and layouts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element; }
        public Element Element { get; }
    }

    public class Element : BindableObject
    {
        Element parent;

        public string StyleId { get; set; }
        public virtual IEnumerable<Element> LogicalChildren => Array.Empty<Element>();
        public event EventHandler<ElementEventArgs> DescendantAdded;

        public Element Parent
        {
            get => parent;
            // Clearing Parent raises no event here, unlike Xamarin.Forms, which raises
            // DescendantRemoved.
            set
            {
                if (parent == value) return;
                parent = value;
                if (value == null) return;
                var added = new List<Element>();
                Collect(this, added);
                for (var a = value; a != null; a = a.parent)
                    foreach (var e in added) a.DescendantAdded?.Invoke(a, new ElementEventArgs(e));
            }
        }

        static void Collect(Element e, List<Element> into)
        {
            into.Add(e);
            foreach (var c in e.LogicalChildren) Collect(c, into);
        }

        internal static BindableProperty MakeContentProperty(Type owner) => BindableProperty.Create("Content", typeof(View), owner, null,
            BindingMode.OneWay, null, (b, o, n) =>
            {
                if (o is Element old) old.Parent = null;
                if (n is Element nu) nu.Parent = (Element)b;
            });

        internal static IEnumerable<Element> One(Element e) => e == null ? Array.Empty<Element>() : new[] { e };
    }

    static class NameScope
    {
        static readonly ConditionalWeakTable<Element, Dictionary<string, object>> scopes = new ConditionalWeakTable<Element, Dictionary<string, object>>();

        internal static void Set(Element root, Dictionary<string, object> names) => scopes.AddOrUpdate(root, names);

        internal static object Find(Element element, string name)
        {
            for (var e = element; e != null; e = e.Parent)
                if (scopes.TryGetValue(e, out var names)) return names.TryGetValue(name, out var found) ? found : null;
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        /// <summary>
        /// If the name is found but the object is of another type, this stub returns default,
        /// whereas Xamarin.Forms casts and throws InvalidCastException.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) => NameScope.Find(element, name) is T t ? t : default;
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        /// <summary>
        /// Opacity is not coerced into the range 0 to 1 here, as it is in Xamarin.Forms.
        /// </summary>
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1.0);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }

        public event EventHandler MeasureInvalidated;
        public SizeRequest Measure(double widthConstraint, double heightConstraint) => OnMeasure(widthConstraint, heightConstraint);
        /// <summary>
        /// A view that does not override this measures as 0x0 here; Xamarin.Forms asks the platform
        /// for the native size.
        /// </summary>
        protected virtual SizeRequest OnMeasure(double widthConstraint, double heightConstraint) => new SizeRequest();
        protected void InvalidateMeasure() => MeasureInvalidated?.Invoke(this, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public interface IGestureRecognizer { }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public event EventHandler Tapped;
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        public void SendTapped(View sender)
        {
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
            // Tapped gets EventArgs.Empty here; Xamarin.Forms passes TappedEventArgs carrying
            // CommandParameter.
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }

    public abstract class Layout : View { }

    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = new ChildList(this); }
        public IList<T> Children { get; }
        public override IEnumerable<Element> LogicalChildren => Children;

        sealed class ChildList : Collection<T>
        {
            readonly Layout<T> owner;
            public ChildList(Layout<T> owner) { this.owner = owner; }
            protected override void InsertItem(int index, T item) { base.InsertItem(index, item); item.Parent = owner; }
            protected override void RemoveItem(int index) { var old = this[index]; base.RemoveItem(index); old.Parent = null; }
            protected override void SetItem(int index, T item) { var old = this[index]; base.SetItem(index, item); old.Parent = null; item.Parent = owner; }
            protected override void ClearItems() { var old = new List<T>(this); base.ClearItems(); foreach (var c in old) c.Parent = null; }
        }
    }

    /// <summary>
    /// These layouts only hold children, with no rows, columns, spacing or orientation, so
    /// attributes such as Grid.Row fail to load here.
    /// </summary>
    public class Grid : Layout<View> { }
    public class StackLayout : Layout<View> { }

    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = MakeContentProperty(typeof(ContentView));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public override IEnumerable<Element> LogicalChildren => One(Content);
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
            => Content?.Measure(widthConstraint, heightConstraint) ?? new SizeRequest();
    }

    public enum ScrollToPosition { MakeVisible, Start, Center, End }

    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = MakeContentProperty(typeof(ScrollView));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public override IEnumerable<Element> LogicalChildren => One(Content);
        public Element ScrolledToElement { get; private set; }

        /// <summary>
        /// This only records the element and completes at once, ignoring position and animated;
        /// Xamarin.Forms actually scrolls and throws ArgumentException for an element that is not
        /// inside the ScrollView.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            ScrolledToElement = element;
            return Task.CompletedTask;
        }
    }

    public class Page : VisualElement { }

    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = MakeContentProperty(typeof(ContentPage));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public override IEnumerable<Element> LogicalChildren => One(Content);
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    }
}
