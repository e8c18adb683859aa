// Stand-in for Xamarin.Forms (not available here), written for this project: application, services and animations.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        Page mainPage;

        public Application() { Current = this; }
        public static Application Current { get; set; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (mainPage == value) return;
                if (mainPage != null) mainPage.Parent = null;
                mainPage = value;
                if (value != null) value.Parent = this;
            }
        }

        public override IEnumerable<Element> LogicalChildren => One(mainPage);
        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
    }

    public static class Device
    {
        public static Action<Uri> OpenUriAction;

        public static void OpenUri(Uri uri)
        {
            if (OpenUriAction == null) throw new InvalidOperationException("Xamarin.Forms is not initialized by a platform (Forms.Init).");
            OpenUriAction(uri);
        }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> globals = new Dictionary<Type, object>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (globals)
            {
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && globals.TryGetValue(typeof(T), out var cached)) return (T)cached;
                var impl = FindImplementor(typeof(T));
                if (impl == null) return null;
                // Any type in a loaded assembly whose [Dependency] implements T may be used, and
                // the first match wins; calls to DependencyService.Register are not supported by
                // this stub.
                var made = (T)Activator.CreateInstance(impl, true);
                if (fetchTarget == DependencyFetchTarget.GlobalInstance) globals[typeof(T)] = made;
                return made;
            }
        }

        static Type FindImplementor(Type wanted)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                IEnumerable<DependencyAttribute> found;
                try { found = asm.GetCustomAttributes<DependencyAttribute>(); } catch (Exception) { continue; }
                foreach (var a in found) if (a.Implementor != null && wanted.IsAssignableFrom(a.Implementor)) return a.Implementor;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { HandlerType = handler; TargetType = target; }
        public Type HandlerType { get; }
        public Type TargetType { get; }
    }

    public class Easing
    {
        public static readonly Easing Linear = new Easing();
    }

    public static class ViewExtensions
    {
        static readonly ConditionalWeakTable<VisualElement, CancellationTokenSource> running = new ConditionalWeakTable<VisualElement, CancellationTokenSource>();

        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            var cts = new CancellationTokenSource();
            lock (running)
            {
                if (running.TryGetValue(view, out var previous)) previous.Cancel();
                running.AddOrUpdate(view, cts);
            }
            var context = SynchronizationContext.Current;
            var done = new TaskCompletionSource<bool>();
            void Finish()
            {
                lock (running) if (running.TryGetValue(view, out var current) && current == cts) running.Remove(view);
                if (cts.IsCancellationRequested) { done.TrySetResult(true); return; }
                // Opacity jumps to the target only when the delay ends and the easing is ignored,
                // while Xamarin.Forms changes the opacity step by step over the length.
                view.Opacity = opacity;
                done.TrySetResult(false);
            }
            Task.Delay(TimeSpan.FromMilliseconds(length), cts.Token).ContinueWith(_ =>
            {
                if (context != null) context.Post(__ => Finish(), null); else Finish();
            }, TaskScheduler.Default);
            return done.Task;
        }

        /// <summary>
        /// This is not an extension method here, unlike Xamarin.Forms, so it must be called as
        /// ViewExtensions.CancelAnimations(view).
        /// </summary>
        public static void CancelAnimations(VisualElement view)
        {
            lock (running) if (running.TryGetValue(view, out var cts)) cts.Cancel();
        }
    }
}
