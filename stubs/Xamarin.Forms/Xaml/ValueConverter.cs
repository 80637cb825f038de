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
			if (value == null)
				return target.IsValueType ? Activator.CreateInstance(target) : null;
			if (target.IsInstanceOfType(value))
				return value;
			if (value is string s && TryFromString(s.Trim(), target, out var converted))
				return converted;
			var op = FindImplicit(value.GetType(), value.GetType(), target) ?? FindImplicit(target, value.GetType(), target);
			if (op != null)
				return op.Invoke(null, new[] { value });
			if (target == typeof(string))
				return System.Convert.ToString(value, Invariant);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
				return System.Convert.ChangeType(value, target, Invariant);
			throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + target);
		}

		static MethodInfo FindImplicit(Type on, Type from, Type to)
		{
			return on.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m =>
				m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
		}

		static bool TryFromString(string t, Type target, out object value)
		{
			value = null;
			// For GridLength only "Auto", a bare "*" and a plain number are read; a weighted star
			// such as "2*", which Xamarin.Forms accepts, reaches double.Parse and throws.
			if (target.IsEnum)
				value = Enum.Parse(target, t);
			else if (target.IsPrimitive)
				value = System.Convert.ChangeType(t, target, Invariant);
			else if (target == typeof(Color) && t.StartsWith("#"))
				value = Color.FromHex(t);
			else if (target == typeof(Color) || target == typeof(LayoutOptions) || target == typeof(Keyboard))
				value = target.GetField(t, BindingFlags.Public | BindingFlags.Static).GetValue(null);
			else if (target == typeof(Thickness))
			{
				var n = Numbers(t);
				value = n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
			}
			else if (target == typeof(Rectangle))
			{
				var n = Numbers(t);
				value = new Rectangle(n[0], n[1], n[2], n[3]);
			}
			else if (target == typeof(GridLength))
				value = t == "Auto" ? GridLength.Auto : t == "*" ? GridLength.Star : new GridLength(double.Parse(t, NumberStyles.Float, Invariant));
			else
				return false;
			return true;
		}

		static double[] Numbers(string s) => s.Split(',').Select(p => double.Parse(p.Trim(), NumberStyles.Float, Invariant)).ToArray();
	}
}
