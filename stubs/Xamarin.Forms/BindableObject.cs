// Stand-in for Xamarin.Forms (not available here), written for this project: bindable properties and one-way bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate Creator;

        /// <summary>
        /// defaultBindingMode is accepted but ignored here; in Xamarin.Forms it is the mode that a
        /// binding set to BindingMode.Default uses.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, Creator = defaultValueCreator,
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged,
                propertyChanging, coerceValue, defaultValueCreator);
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingLink> bindings = new Dictionary<BindableProperty, BindingLink>();

        public event PropertyChangedEventHandler PropertyChanged;

        public object GetValue(BindableProperty property)
        {
            lock (values)
            {
                if (values.TryGetValue(property, out var v)) return v;
                if (property.Creator == null) return property.DefaultValue;
                return values[property] = property.Creator(this);
            }
        }

        /// <summary>
        /// Unlike Xamarin.Forms, this does not convert the value to ReturnType and does not raise a
        /// PropertyChanging event.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (property.Validate != null && !property.Validate(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.Coerce != null) value = property.Coerce(this, value);
            var old = GetValue(property);
            if (Equals(old, value)) return;
            property.Changing?.Invoke(this, old, value);
            lock (values) values[property] = value;
            property.Changed?.Invoke(this, old, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
        }

        public void SetBinding(BindableProperty targetProperty, Binding binding)
        {
            var link = new BindingLink(this, targetProperty, binding);
            lock (bindings)
            {
                if (bindings.TryGetValue(targetProperty, out var old)) old.Detach();
                bindings[targetProperty] = link;
            }
            link.Apply();
        }
    }

    /// <summary>
    /// Only a single property name as the path and an explicit source are supported here;
    /// Xamarin.Forms' Binding also has mode, converter and string format, and falls back to
    /// BindingContext when there is no Source.
    /// </summary>
    public sealed class Binding
    {
        public Binding(string path, object source) { Path = path; Source = source; }
        public string Path { get; }
        public object Source { get; }
    }

    sealed class BindingLink
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        internal readonly Binding Binding;
        INotifyPropertyChanged watched;

        public BindingLink(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target; this.property = property; Binding = binding;
        }

        public void Apply()
        {
            Detach();
            if (Binding.Source is INotifyPropertyChanged n)
            {
                watched = n;
                n.PropertyChanged += OnSourceChanged;
            }
            Push();
        }

        public void Detach()
        {
            if (watched != null) watched.PropertyChanged -= OnSourceChanged;
            watched = null;
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == Binding.Path) Push();
        }

        void Push()
        {
            // A missing source property throws here, whereas Xamarin.Forms only logs a binding
            // warning and leaves the target unchanged.
            var pi = Reflect.Property(Binding.Source.GetType(), Binding.Path)
                ?? throw new InvalidOperationException($"Binding: no property {Binding.Path} on {Binding.Source.GetType().Name}");
            target.SetValue(property, Reflect.Fit(pi.GetValue(Binding.Source), property.ReturnType, property.DefaultValue));
        }
    }

    static class Reflect
    {
        public static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        public static BindableProperty Bindable(Type type, string name)
            => type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

        public static object Fit(object value, Type type, object fallback)
        {
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? fallback : null;
            if (type.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (u == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u) && !u.IsEnum)
                return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
