// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android, not available here): lifecycle and renderers on the stand-in device.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Xamarin.Forms;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;
using XApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        internal static readonly Dictionary<Type, Type> Renderers = new Dictionary<Type, Type>();

        public static void Init(AContext activity, global::Android.OS.Bundle bundle)
        {
            Device.OpenUriAction = uri => activity.StartActivity(
                new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var export in assembly.GetCustomAttributes<ExportRendererAttribute>())
                    Renderers[export.HandlerType] = export.TargetType;
        }
    }

    public class FormsApplicationActivity : global::Android.App.Activity
    {
        XApplication app;
        bool startSent, paused;

        protected void LoadApplication(XApplication application)
        {
            app = application;
            XApplication.Current = application;
            application.DescendantAdded += (s, e) => Platform.Attach(e.Element, this);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (app != null && !startSent) { startSent = true; app.SendStart(); }
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            if (app != null) { paused = true; app.SendSleep(); }
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (app != null && paused) { paused = false; app.SendResume(); }
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
    }

    interface IRendererSetup { void Setup(AContext context, VisualElement element); }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            element != null && renderers.TryGetValue(element, out var r) ? r : null;

        internal static void Attach(Element element, AContext context)
        {
            if (!(element is VisualElement visual) || GetRenderer(visual) != null) return;
            Type rendererType = null;
            for (var t = visual.GetType(); t != null && rendererType == null; t = t.BaseType)
                Forms.Renderers.TryGetValue(t, out rendererType);
            if (rendererType == null) return;
            IVisualElementRenderer renderer;
            try { renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            renderers.AddOrUpdate(visual, renderer);
            (renderer as IRendererSetup)?.Setup(context, visual);
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer, IRendererSetup
        where TView : View where TNativeView : AView
    {
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        public AContext Context { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => Control;

        void IRendererSetup.Setup(AContext context, VisualElement element)
        {
            Context = context;
            SetElement((TView)element);
        }

        public void SetElement(TView element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            // Every native control is laid out to fill the whole screen in this stub, while
            // Xamarin.Forms sizes it from the element's own layout.
            var metrics = (Context ?? global::Android.App.Application.Context).Resources.DisplayMetrics;
            control?.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }
    }

    public static class Resource
    {
        /// <summary>
        /// The value here is always the int default 0, while on Android it is a real resource id
        /// generated for the attribute.
        /// </summary>
        public static class Attribute { public static int actionBarSize; }
    }
}
