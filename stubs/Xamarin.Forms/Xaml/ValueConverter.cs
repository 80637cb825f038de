// Stand-in for Xamarin.Forms (not served here): written from this project's callers; the value converters XAML attributes and bindings need.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
	internal static class ValueConverter
	{
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		// The most derived public instance property of that name (a `new` one hides the base's).
		public static PropertyInfo FindProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null)
					return p;
			}
			return null;
		}

		public static object Convert(object value, Type target)
		{
			var underlying = Nullable.GetUnderlyingType(target);
			if (value == null)
				return target.IsValueType && underlying == null ? Activator.CreateInstance(target) : null;
			if (target.IsInstanceOfType(value))
				return value;
			target = underlying ?? target;
			if (value is string s && TryFromString(s, target, out var converted))
				return converted;
			var op = FindImplicit(value.GetType(), value.GetType(), target) ?? FindImplicit(target, value.GetType(), target);
			if (op != null)
				return op.Invoke(null, new[] { value });
			if (target == typeof(string))
				return System.Convert.ToString(value, Invariant);
			if (target.IsEnum)
				return Enum.ToObject(target, value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
				return System.Convert.ChangeType(value, target, Invariant);
			throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + target);
		}

		static MethodInfo FindImplicit(Type on, Type from, Type to)
		{
			return on.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m =>
				m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
		}

		static bool TryFromString(string s, Type target, out object value)
		{
			value = null;
			string t = s.Trim();
			if (target == typeof(object))
				value = s;
			else if (target == typeof(bool))
				value = bool.Parse(t);
			else if (target.IsEnum)
				value = Enum.Parse(target, t, true);
			else if (target == typeof(double))
				value = Enum.TryParse(t, out NamedSize named) && !double.TryParse(t, NumberStyles.Float, Invariant, out _)
					? Device.GetNamedSize(named, null)
					: double.Parse(t, NumberStyles.Float, Invariant);
			else if (target.IsPrimitive || target == typeof(decimal))
				value = System.Convert.ChangeType(t, target, Invariant);
			else if (target == typeof(Color))
				value = t.StartsWith("#") ? Color.FromHex(t) : StaticMember(typeof(Color), t);
			else if (target == typeof(LayoutOptions))
				value = StaticMember(typeof(LayoutOptions), t);
			else if (target == typeof(Keyboard))
				value = StaticMember(typeof(Keyboard), t);
			else if (target == typeof(Thickness))
			{
				var n = Numbers(t);
				value = n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1])
					: n.Length == 4 ? new Thickness(n[0], n[1], n[2], n[3]) : throw new FormatException("Cannot convert \"" + s + "\" into a Thickness");
			}
			else if (target == typeof(Rectangle))
			{
				var n = Numbers(t);
				value = n.Length == 4 ? new Rectangle(n[0], n[1], n[2], n[3]) : throw new FormatException("Cannot convert \"" + s + "\" into a Rectangle");
			}
			else if (target == typeof(GridLength))
			{
				if (string.Equals(t, "Auto", StringComparison.OrdinalIgnoreCase))
					value = GridLength.Auto;
				else if (t.EndsWith("*"))
					value = new GridLength(t == "*" ? 1 : double.Parse(t.TrimEnd('*'), NumberStyles.Float, Invariant), GridUnitType.Star);
				else
					value = new GridLength(double.Parse(t, NumberStyles.Float, Invariant));
			}
			else if (target == typeof(Uri))
				value = new Uri(t, UriKind.RelativeOrAbsolute);
			else
				return false;
			return true;
		}

		static double[] Numbers(string s) => s.Split(',').Select(p => double.Parse(p.Trim(), NumberStyles.Float, Invariant)).ToArray();

		static object StaticMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
			var field = type.GetField(name, flags);
			if (field != null && field.FieldType == type)
				return field.GetValue(null);
			var prop = type.GetProperty(name, flags);
			if (prop != null && prop.PropertyType == type)
				return prop.GetValue(null);
			throw new FormatException("Cannot convert \"" + name + "\" into a " + type.Name);
		}
	}
}
