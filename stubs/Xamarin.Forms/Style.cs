// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
	public sealed class Setter
	{
		public BindableProperty Property { get; set; }
		public object Value { get; set; }
	}

	// A style's values give way to values set on the element itself.
	[ContentProperty("Setters")]
	public sealed class Style
	{
		public Type TargetType { get; set; }
		public IList<Setter> Setters { get; } = new List<Setter>();

		internal void Apply(BindableObject target)
		{
			foreach (var setter in Setters)
				target.SetValueCore(setter.Property, setter.Value, SetMode.Fallback);
		}
	}

	// Setting a key again updates every {DynamicResource} of that key.
	public sealed class ResourceDictionary
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object this[string key]
		{
			get { return _values[key]; }
			set
			{
				_values[key] = value;
				DynamicResourceRef.KeyChanged(key);
			}
		}

		public void Add(string key, object value) => _values.Add(key, value);

		public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);
	}
}
