// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Forms
{
	[ContentProperty("Value")]
	public sealed class Setter
	{
		public BindableProperty Property { get; set; }
		public object Value { get; set; }
	}

	// A style's values give way to values set on the element itself.
	[ContentProperty("Setters")]
	public sealed class Style
	{
		public Style()
		{
		}

		public Style(Type targetType)
		{
			TargetType = targetType;
		}

		public Type TargetType { get; set; }
		public Style BasedOn { get; set; }
		public IList<Setter> Setters { get; } = new List<Setter>();

		internal void Apply(BindableObject target)
		{
			BasedOn?.Apply(target);
			foreach (var setter in Setters)
				target.SetValueCore(setter.Property, setter.Value, SetMode.Style);
		}

		internal void Unapply(BindableObject target)
		{
			foreach (var setter in Setters)
				target.ClearStyleValue(setter.Property);
			BasedOn?.Unapply(target);
		}
	}

	// Setting a key again updates every {DynamicResource} of that key.
	public sealed class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object this[string key]
		{
			get
			{
				if (_values.TryGetValue(key, out var value))
					return value;
				throw new KeyNotFoundException("The resource '" + key + "' is not present in the dictionary.");
			}
			set
			{
				_values[key] = value;
				DynamicResourceRef.KeyChanged(key);
			}
		}

		public int Count => _values.Count;

		public void Add(string key, object value)
		{
			_values.Add(key, value);
			DynamicResourceRef.KeyChanged(key);
		}

		// A style with no key is kept under its target type's full name, as in XF.
		public void Add(Style style)
		{
			Add(style.TargetType.FullName, style);
		}

		public bool ContainsKey(string key) => _values.ContainsKey(key);

		public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
