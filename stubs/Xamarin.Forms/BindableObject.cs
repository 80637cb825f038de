// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
	public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

	public sealed class BindableProperty
	{
		BindableProperty(string propertyName, Type returnType, object defaultValue, BindingPropertyChangedDelegate propertyChanged)
		{
			PropertyName = propertyName;
			ReturnType = returnType;
			DefaultValue = defaultValue;
			PropertyChanged = propertyChanged;
		}

		public string PropertyName { get; }
		public Type ReturnType { get; }
		public object DefaultValue { get; }
		internal BindingPropertyChangedDelegate PropertyChanged { get; }

		/// <summary>
		/// declaringType is dropped here; Xamarin.Forms keeps it as DeclaringType.
		/// </summary>
		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingPropertyChangedDelegate propertyChanged = null)
		{
			return new BindableProperty(propertyName, returnType, defaultValue, propertyChanged);
		}
	}

	// Every binding here is one-way: from the source to the property.
	public sealed class Binding
	{
		public Binding(string path)
		{
			Path = path;
		}

		public string Path { get; }
		public string StringFormat { get; set; }
		public object Source { get; set; }
	}

	// Where a stored value came from: a local value (code, XAML) drops a binding or dynamic resource on the
	// property; a binding's or a dynamic resource's value is set as it comes; a fallback (a style's value, an
	// inherited BindingContext) never overrides a value set any other way.
	internal enum SetMode { Local, Expression, Fallback }

	public abstract class BindableObject : INotifyPropertyChanged
	{
		public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
			typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextChangedCore());

		sealed class Slot
		{
			public object Value;
			public bool IsSet;
			public BindingExpression Binding;
			public DynamicResourceRef Dynamic;
		}

		readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();

		public event PropertyChangedEventHandler PropertyChanged;

		public object BindingContext
		{
			get { return GetValue(BindingContextProperty); }
			set { SetValue(BindingContextProperty, value); }
		}

		Slot GetSlot(BindableProperty property)
		{
			if (!_slots.TryGetValue(property, out var slot))
				_slots[property] = slot = new Slot { Value = property.DefaultValue };
			return slot;
		}

		public object GetValue(BindableProperty property)
		{
			return _slots.TryGetValue(property, out var slot) ? slot.Value : property.DefaultValue;
		}

		public void SetValue(BindableProperty property, object value)
		{
			SetValueCore(property, value, SetMode.Local);
		}

		internal void SetBinding(BindableProperty targetProperty, Binding binding)
		{
			var slot = GetSlot(targetProperty);
			slot.Binding = new BindingExpression(this, targetProperty, binding);
			slot.Binding.Apply();
		}

		internal void SetDynamicResource(BindableProperty property, string key)
		{
			var slot = GetSlot(property);
			slot.Dynamic = new DynamicResourceRef(this, property, key);
			slot.Dynamic.Apply();
		}

		internal void SetValueCore(BindableProperty property, object value, SetMode mode)
		{
			var slot = GetSlot(property);
			if (mode == SetMode.Fallback && slot.IsSet)
				return;
			if (mode == SetMode.Local)
			{
				slot.Binding?.Detach();
				slot.Binding = null;
				slot.Dynamic?.Detach();
				slot.Dynamic = null;
			}

			if (value == null || !property.ReturnType.IsInstanceOfType(value))
				value = ValueConverter.Convert(value, property.ReturnType);
			if (mode != SetMode.Fallback)
				slot.IsSet = true;

			object old = slot.Value;
			bool same = property == BindingContextProperty ? ReferenceEquals(old, value) : Equals(old, value);
			if (same)
				return;
			slot.Value = value;
			property.PropertyChanged?.Invoke(this, old, value);
			// The event is raised directly; Xamarin.Forms raises it through the virtual
			// OnPropertyChanged, which subclasses can override.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
		}

		internal void SetInheritedBindingContext(object value)
		{
			SetValueCore(BindingContextProperty, value, SetMode.Fallback);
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

		public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
		{
			_target = target;
			_property = property;
			Binding = binding;
			// The path is split on dots only; Xamarin.Forms also reads indexers such as Items[0]
			// and "." for the source itself.
			_parts = binding.Path.Split('.').Select(p => p.Trim()).ToArray();
		}

		public Binding Binding { get; }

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
				if (current is INotifyPropertyChanged npc)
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
				if (prop == null)
				{
					found = false;
					break;
				}
				current = prop.GetValue(current);
				found = current != null || i == _parts.Length - 1;
			}

			object value = found ? current : _property.DefaultValue;
			if (found && Binding.StringFormat != null)
				value = string.Format(Binding.StringFormat, value);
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
			_target.SetValueCore(_property, value, SetMode.Expression);
		}
	}

	// A {DynamicResource key}: the value from the application's resources, set again whenever the key is set again.
	internal sealed class DynamicResourceRef
	{
		static readonly List<WeakReference<DynamicResourceRef>> s_all = new List<WeakReference<DynamicResourceRef>>();
		readonly WeakReference<DynamicResourceRef> _self;
		readonly BindableObject _target;
		readonly BindableProperty _property;
		readonly string _key;
		bool _detached;

		public DynamicResourceRef(BindableObject target, BindableProperty property, string key)
		{
			_target = target;
			_property = property;
			_key = key;
			_self = new WeakReference<DynamicResourceRef>(this);
			lock (s_all)
			{
				if (s_all.Count > 256 && s_all.Count % 256 == 0)
					s_all.RemoveAll(w => !w.TryGetTarget(out _));
				s_all.Add(_self);
			}
		}

		public void Detach()
		{
			_detached = true;
			lock (s_all)
				s_all.Remove(_self);
		}

		public void Apply()
		{
			// Only the application's resources are searched here; Xamarin.Forms looks in the
			// element's own and its parents' resources first.
			if (!_detached && Application.Current.Resources.TryGetValue(_key, out var value))
				_target.SetValueCore(_property, value, SetMode.Expression);
		}

		internal static void KeyChanged(string key)
		{
			List<DynamicResourceRef> refs = new List<DynamicResourceRef>();
			lock (s_all)
			{
				s_all.RemoveAll(w => !w.TryGetTarget(out _));
				foreach (var w in s_all)
					if (w.TryGetTarget(out var r) && r._key == key)
						refs.Add(r);
			}
			foreach (var r in refs)
				UiLoop.RunOnUi(r.Apply);
		}
	}
}
