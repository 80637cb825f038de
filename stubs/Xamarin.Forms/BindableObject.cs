// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
	public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

	public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
	public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
	public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
	public delegate object CoerceValueDelegate(BindableObject bindable, object value);
	public delegate object CreateDefaultValueDelegate(BindableObject bindable);

	public sealed class BindableProperty
	{
		BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
			ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
			CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator)
		{
			PropertyName = propertyName;
			ReturnType = returnType;
			DeclaringType = declaringType;
			if (defaultValue == null && returnType.IsValueType)
				defaultValue = Activator.CreateInstance(returnType);
			DefaultValue = defaultValue;
			DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
			ValidateValue = validateValue;
			PropertyChanged = propertyChanged;
			PropertyChanging = propertyChanging;
			CoerceValue = coerceValue;
			DefaultValueCreator = defaultValueCreator;
		}

		public string PropertyName { get; }
		public Type ReturnType { get; }
		public Type DeclaringType { get; }
		public object DefaultValue { get; }
		public BindingMode DefaultBindingMode { get; }
		internal ValidateValueDelegate ValidateValue { get; }
		internal BindingPropertyChangedDelegate PropertyChanged { get; }
		internal BindingPropertyChangingDelegate PropertyChanging { get; }
		internal CoerceValueDelegate CoerceValue { get; }
		internal CreateDefaultValueDelegate DefaultValueCreator { get; }

		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
			BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
				propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
		}

		public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
			BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			return Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
				propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
		}

		public override string ToString() => DeclaringType.Name + "." + PropertyName;
	}

	public abstract class BindingBase
	{
		public BindingMode Mode { get; set; }
		public string StringFormat { get; set; }
	}

	public sealed class Binding : BindingBase
	{
		public Binding()
		{
		}

		public Binding(string path)
		{
			Path = path;
		}

		public string Path { get; set; }
		public object Source { get; set; }
	}

	// Where a stored value came from: a local value (code, XAML, a binding, a dynamic resource)
	// wins over a style's, and an inherited BindingContext never overrides a local one.
	internal enum SetMode { Local, Binding, Dynamic, Style, Inherited }

	public abstract class BindableObject : INotifyPropertyChanged
	{
		public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
			typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextChangedCore());

		sealed class Slot
		{
			public object Value;
			public bool IsSet;
			public bool FromStyle;
			public BindingExpression Binding;
			public DynamicResourceRef Dynamic;
		}

		readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler BindingContextChanged;

		public object BindingContext
		{
			get { return GetValue(BindingContextProperty); }
			set { SetValue(BindingContextProperty, value); }
		}

		Slot GetSlot(BindableProperty property)
		{
			if (!_slots.TryGetValue(property, out var slot))
			{
				slot = new Slot { Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue };
				_slots[property] = slot;
			}
			return slot;
		}

		public object GetValue(BindableProperty property)
		{
			if (property == null)
				throw new ArgumentNullException(nameof(property));
			if (_slots.TryGetValue(property, out var slot))
				return slot.Value;
			return property.DefaultValueCreator != null ? GetSlot(property).Value : property.DefaultValue;
		}

		public void SetValue(BindableProperty property, object value)
		{
			SetValueCore(property, value, SetMode.Local);
		}

		public void SetBinding(BindableProperty targetProperty, BindingBase binding)
		{
			var slot = GetSlot(targetProperty);
			slot.Binding?.Detach();
			slot.Dynamic?.Detach();
			slot.Dynamic = null;
			var expression = new BindingExpression(this, targetProperty, (Binding)binding);
			slot.Binding = expression;
			expression.Apply();
		}

		internal void SetDynamicResource(BindableProperty property, string key)
		{
			var slot = GetSlot(property);
			slot.Binding?.Detach();
			slot.Binding = null;
			slot.Dynamic?.Detach();
			slot.Dynamic = new DynamicResourceRef(this, property, key);
			slot.Dynamic.Apply();
		}

		internal void SetValueCore(BindableProperty property, object value, SetMode mode)
		{
			if (property == null)
				throw new ArgumentNullException(nameof(property));
			var slot = GetSlot(property);
			if (mode == SetMode.Style && slot.IsSet && !slot.FromStyle)
				return;
			if (mode == SetMode.Inherited && slot.IsSet)
				return;
			if (mode == SetMode.Local)
			{
				if (slot.Binding != null && slot.Binding.EffectiveMode != BindingMode.TwoWay && slot.Binding.EffectiveMode != BindingMode.OneWayToSource)
				{
					slot.Binding.Detach();
					slot.Binding = null;
				}
				slot.Dynamic?.Detach();
				slot.Dynamic = null;
			}

			if (value != null && !property.ReturnType.IsInstanceOfType(value))
				value = ValueConverter.Convert(value, property.ReturnType);
			else if (value == null && property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null)
				value = Activator.CreateInstance(property.ReturnType);
			if (property.CoerceValue != null)
				value = property.CoerceValue(this, value);
			if (property.ValidateValue != null && !property.ValidateValue(this, value))
				throw new ArgumentException("Value is an invalid value for " + property.PropertyName, nameof(value));

			if (mode != SetMode.Inherited)
			{
				slot.IsSet = true;
				slot.FromStyle = mode == SetMode.Style;
			}

			object old = slot.Value;
			bool same = property == BindingContextProperty ? ReferenceEquals(old, value) : Equals(old, value);
			if (same)
				return;
			property.PropertyChanging?.Invoke(this, old, value);
			slot.Value = value;
			if (mode == SetMode.Local && slot.Binding != null)
				slot.Binding.PushToSource(value);
			property.PropertyChanged?.Invoke(this, old, value);
			OnPropertyChanged(property.PropertyName);
		}

		// A style that goes away takes back the values it set.
		internal void ClearStyleValue(BindableProperty property)
		{
			if (!_slots.TryGetValue(property, out var slot) || !slot.FromStyle)
				return;
			object old = slot.Value;
			slot.IsSet = false;
			slot.FromStyle = false;
			slot.Value = property.DefaultValue;
			if (!Equals(old, slot.Value))
			{
				property.PropertyChanged?.Invoke(this, old, slot.Value);
				OnPropertyChanged(property.PropertyName);
			}
		}

		internal void SetInheritedBindingContext(object value)
		{
			SetValueCore(BindingContextProperty, value, SetMode.Inherited);
		}

		// The objects a BindingContext flows down to.
		internal virtual IEnumerable<BindableObject> ContextChildren => Enumerable.Empty<BindableObject>();

		void BindingContextChangedCore()
		{
			foreach (var slot in _slots.Values.ToList())
				if (slot.Binding != null && slot.Binding.Binding.Source == null)
					slot.Binding.Apply();
			object context = BindingContext;
			foreach (var child in ContextChildren.ToList())
				child?.SetInheritedBindingContext(context);
			OnBindingContextChanged();
		}

		protected virtual void OnBindingContextChanged()
		{
			BindingContextChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	// A {Binding} applied to one property of one object: follows INotifyPropertyChanged along every step of the
	// path, and applies changes raised on another thread on the UI loop.
	internal sealed class BindingExpression
	{
		readonly BindableObject _target;
		readonly BindableProperty _property;
		readonly string[] _parts;
		readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions =
			new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		bool _detached;
		bool _applying;

		public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
		{
			_target = target;
			_property = property;
			Binding = binding;
			var path = (binding.Path ?? "").Trim();
			_parts = path == "" || path == "." ? new string[0] : path.Split('.').Select(p => p.Trim()).ToArray();
			EffectiveMode = binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;
		}

		public Binding Binding { get; }
		public BindingMode EffectiveMode { get; }

		public void Detach()
		{
			_detached = true;
			Unsubscribe();
		}

		void Unsubscribe()
		{
			foreach (var (source, handler) in _subscriptions)
				source.PropertyChanged -= handler;
			_subscriptions.Clear();
		}

		public void Apply()
		{
			if (_detached)
				return;
			Unsubscribe();
			object current = Binding.Source ?? _target.BindingContext;
			bool found = current != null;
			for (int i = 0; i < _parts.Length && found; i++)
			{
				string part = _parts[i];
				if (EffectiveMode != BindingMode.OneTime && current is INotifyPropertyChanged npc)
				{
					PropertyChangedEventHandler handler = (s, e) =>
					{
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part)
							UiLoop.RunOnUi(Apply);
					};
					npc.PropertyChanged += handler;
					_subscriptions.Add((npc, handler));
				}
				var prop = ValueConverter.FindProperty(current.GetType(), part);
				if (prop == null || prop.GetIndexParameters().Length != 0)
				{
					found = false;
					break;
				}
				current = prop.GetValue(current);
				found = current != null || i == _parts.Length - 1;
			}
			if (EffectiveMode == BindingMode.OneWayToSource)
				return;

			object value = found ? current : null;
			if (found && Binding.StringFormat != null && (_property.ReturnType == typeof(string) || _property.ReturnType == typeof(object)))
				value = string.Format(Binding.StringFormat, value);
			if (!found)
				value = _property.DefaultValue;
			else if (value != null && !_property.ReturnType.IsInstanceOfType(value))
			{
				try
				{
					value = ValueConverter.Convert(value, _property.ReturnType);
				}
				catch (Exception)
				{
					return;
				}
			}
			_applying = true;
			try
			{
				_target.SetValueCore(_property, value, SetMode.Binding);
			}
			finally
			{
				_applying = false;
			}
		}

		public void PushToSource(object value)
		{
			if (_detached || _applying || _parts.Length == 0)
				return;
			if (EffectiveMode != BindingMode.TwoWay && EffectiveMode != BindingMode.OneWayToSource)
				return;
			object current = Binding.Source ?? _target.BindingContext;
			for (int i = 0; i < _parts.Length - 1 && current != null; i++)
				current = ValueConverter.FindProperty(current.GetType(), _parts[i])?.GetValue(current);
			if (current == null)
				return;
			var prop = ValueConverter.FindProperty(current.GetType(), _parts[_parts.Length - 1]);
			if (prop == null || !prop.CanWrite)
				return;
			prop.SetValue(current, ValueConverter.Convert(value, prop.PropertyType));
		}
	}

	// A {DynamicResource key}: the value from the resources, set again whenever the key is set again.
	internal sealed class DynamicResourceRef
	{
		static readonly List<WeakReference<DynamicResourceRef>> s_all = new List<WeakReference<DynamicResourceRef>>();
		readonly WeakReference<DynamicResourceRef> _self;
		bool _detached;

		public DynamicResourceRef(BindableObject target, BindableProperty property, string key)
		{
			Target = target;
			Property = property;
			Key = key;
			_self = new WeakReference<DynamicResourceRef>(this);
			lock (s_all)
			{
				if (s_all.Count > 256 && s_all.Count % 256 == 0)
					s_all.RemoveAll(w => !w.TryGetTarget(out _));
				s_all.Add(_self);
			}
		}

		public BindableObject Target { get; }
		public BindableProperty Property { get; }
		public string Key { get; }

		public void Detach()
		{
			_detached = true;
			lock (s_all)
				s_all.Remove(_self);
		}

		public void Apply()
		{
			if (_detached)
				return;
			if (ResourceLookup.TryFind(Target as Element, Key, out var value))
				Target.SetValueCore(Property, value, SetMode.Dynamic);
		}

		internal static void KeyChanged(string key)
		{
			List<DynamicResourceRef> refs = new List<DynamicResourceRef>();
			lock (s_all)
			{
				s_all.RemoveAll(w => !w.TryGetTarget(out _));
				foreach (var w in s_all)
					if (w.TryGetTarget(out var r) && (key == null || r.Key == key))
						refs.Add(r);
			}
			foreach (var r in refs)
				UiLoop.RunOnUi(r.Apply);
		}
	}

	internal static class ResourceLookup
	{
		// The element's own resources up the tree, then the application's.
		public static bool TryFind(Element element, string key, out object value)
		{
			for (var e = element; e != null; e = e.Parent)
			{
				if (e is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out value))
					return true;
				if (e is Application app && app.Resources.TryGetValue(key, out value))
					return true;
			}
			var current = Application.Current;
			if (current != null && current.Resources.TryGetValue(key, out value))
				return true;
			value = null;
			return false;
		}
	}
}
