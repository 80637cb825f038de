// Stand-in for Xamarin.Forms (not served here): written from this project's callers; builds a XAML page's object tree at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
	public static class Extensions
	{
		// Builds the tree the XAML text describes into `view`, its root.
		public static void LoadFromXaml(this Element view, string xaml)
		{
			new XamlLoader(view).LoadRoot(XDocument.Parse(xaml).Root);
		}
	}

	internal sealed class XamlLoader
	{
		const string FormsNs = "http://xamarin.com/schemas/2014/forms";
		const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

		static readonly Dictionary<(string, string), Type> s_types = new Dictionary<(string, string), Type>();

		readonly Element _root;

		sealed class Context
		{
			public NameScope Scope = new NameScope();
			// The style whose setters are being read.
			public Style Style;
		}

		sealed class Markup
		{
			public string Name;
			public List<object> Positional = new List<object>();
			public Dictionary<string, object> Named = new Dictionary<string, object>();

			public object Get(string key) => Named.TryGetValue(key, out var v) ? v : null;
			public object First(string key) => Positional.Count > 0 ? Positional[0] : Get(key);
		}

		public XamlLoader(Element root)
		{
			_root = root;
		}

		public void LoadRoot(XElement el)
		{
			var ctx = new Context();
			_root.NameScope = ctx.Scope;
			Populate(_root, el, ctx);
		}

		// ---- elements ----

		object CreateValue(XElement el, Context ctx)
		{
			var type = ResolveType(el.Name, el, (string)el.Attribute(XName.Get("TypeArguments", XNs)));
			// <Color>#FC95A2</Color>, <x:Double>12</x:Double>
			if (!el.HasElements && !string.IsNullOrWhiteSpace(el.Value))
				return FromString(el.Value, type, el);
			var obj = Activator.CreateInstance(type);
			Populate(obj, el, ctx);
			return obj;
		}

		void Populate(object obj, XElement el, Context ctx)
		{
			var name = (string)el.Attribute(XName.Get("Name", XNs));
			if (name != null)
				ctx.Scope.Register(name, obj);
			if (obj is Style style)
				ctx.Style = style;
			foreach (var attr in el.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.NamespaceName != XNs))
				ApplyAttribute(obj, el, attr, ctx);

			foreach (var child in el.Elements())
			{
				if (child.Name.LocalName.Contains("."))
				{
					// <Grid.RowDefinitions>, <ListView.ItemTemplate>...: a property of the element itself
					string property = child.Name.LocalName.Substring(child.Name.LocalName.IndexOf('.') + 1);
					foreach (var value in child.Elements())
						SetOrAdd(obj, property, CreateValue(value, ctx));
				}
				else if (obj is DataTemplate template)
					template.LoadTemplate = TemplateLoader(child);
				else if (obj is ResourceDictionary rd)
					rd.Add((string)child.Attribute(XName.Get("Key", XNs)), CreateValue(child, ctx));
				else
					SetOrAdd(obj, ContentPropertyName(obj.GetType()), CreateValue(child, ctx));
			}
		}

		// Each row gets its own tree and its own name scope.
		Func<object> TemplateLoader(XElement child)
		{
			return () =>
			{
				var tctx = new Context();
				var content = (Element)CreateValue(child, tctx);
				content.NameScope = tctx.Scope;
				return content;
			};
		}

		// A value that fits the property is set; otherwise it is added to the collection the property holds.
		void SetOrAdd(object obj, string property, object value)
		{
			var prop = ValueConverter.FindProperty(obj.GetType(), property);
			if (!prop.PropertyType.IsInstanceOfType(value) && prop.GetValue(obj) is IList list)
				list.Add(value);
			else
				SetMember(obj, property, value, null);
		}

		// ---- attributes ----

		void ApplyAttribute(object obj, XElement el, XAttribute attr, Context ctx)
		{
			string name = attr.Name.LocalName;
			string raw = attr.Value;

			if (obj is Setter setter)
			{
				ApplySetterAttribute(setter, el, name, raw, ctx);
				return;
			}

			// Grid.Row="1", AbsoluteLayout.LayoutFlags="All"...
			int dot = name.IndexOf('.');
			if (dot > 0)
			{
				var ownerType = ResolveTypeName(name.Substring(0, dot), el);
				ApplyToBindable((BindableObject)obj, FindBindableProperty(ownerType, name.Substring(dot + 1)), raw, el, ctx);
				return;
			}

			var ev = obj.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
			if (ev != null)
			{
				ev.AddEventHandler(obj, Handler(ev, raw));
				return;
			}

			var property = FindBindableProperty(obj.GetType(), name);
			if (property != null)
			{
				ApplyToBindable((BindableObject)obj, property, raw, el, ctx);
				return;
			}

			SetMember(obj, name, IsMarkup(raw) ? Evaluate(ParseMarkup(raw), ctx) : raw, el);
		}

		void ApplyToBindable(BindableObject target, BindableProperty property, string raw, XElement el, Context ctx)
		{
			if (!IsMarkup(raw))
			{
				target.SetValue(property, FromString(raw, property.ReturnType, el));
				return;
			}
			var markup = ParseMarkup(raw);
			switch (markup.Name)
			{
				case "Binding":
					target.SetBinding(property, MakeBinding(markup, ctx));
					break;
				case "DynamicResource":
					target.SetDynamicResource(property, (string)markup.First("Key"));
					break;
				default:
					target.SetValue(property, Evaluate(markup, ctx));
					break;
			}
		}

		// <Setter Property="TextColor" Value="White" />: a property of the style's target type, a literal value.
		void ApplySetterAttribute(Setter setter, XElement el, string name, string raw, Context ctx)
		{
			// Value is converted as literal text by the Property's type, so a markup extension in
			// it, which Xamarin.Forms evaluates, is handed to the converter as a plain string.
			if (name == "Property")
				setter.Property = FindBindableProperty(ctx.Style.TargetType, raw);
			else
				setter.Value = FromString(raw, setter.Property.ReturnType, el);
		}

		void SetMember(object obj, string name, object value, XElement el)
		{
			var bp = FindBindableProperty(obj.GetType(), name);
			if (bp != null)
			{
				((BindableObject)obj).SetValue(bp, value);
				return;
			}
			var prop = ValueConverter.FindProperty(obj.GetType(), name);
			prop.SetValue(obj, value is string str ? FromString(str, prop.PropertyType, el) : ValueConverter.Convert(value, prop.PropertyType));
		}

		object FromString(string s, Type type, XElement el)
		{
			return type == typeof(Type) ? ResolveTypeName(s, el) : ValueConverter.Convert(s, type);
		}

		Delegate Handler(EventInfo ev, string methodName)
		{
			for (var t = _root.GetType(); t != null; t = t.BaseType)
			{
				var methods = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName);
				foreach (var method in methods)
				{
					var d = Delegate.CreateDelegate(ev.EventHandlerType, _root, method, false);
					if (d != null)
						return d;
				}
			}
			throw new XamlParseException("No method " + methodName + " with correct signature found on type " + _root.GetType());
		}

		// ---- markup extensions ----

		static bool IsMarkup(string s) => s.StartsWith("{");

		static object Evaluate(Markup markup, Context ctx)
		{
			switch (markup.Name)
			{
				// A missing key is an error, as in XF.
				case "StaticResource":
					// Only the application's dictionary is searched, whereas Xamarin.Forms looks
					// first in the Resources of the element and of its parents.
					return Application.Current.Resources[(string)markup.First("Key")];
				case "Reference":
					return ctx.Scope.Find((string)markup.First("Name"));
				case "ConstraintExpression":
					// All arguments are ignored and an empty Constraint is returned, while
					// Xamarin.Forms builds a constraint from the Type, Property, ElementName,
					// Factor and Constant given.
					return new Constraint();
				default:
					// Names the prefix was cut from land here too, so {x:Static}, {x:Type},
					// {x:Null} and {TemplateBinding}, which Xamarin.Forms evaluates, throw.
					throw new XamlParseException("{" + markup.Name + "} can not be used here");
			}
		}

		// Mode is left out: every binding here is one-way.
		static Binding MakeBinding(Markup markup, Context ctx)
		{
			// Only Path, StringFormat and Source are read; Converter, ConverterParameter,
			// FallbackValue and other named arguments that Xamarin.Forms applies are dropped.
			return new Binding((string)markup.First("Path"))
			{
				StringFormat = (string)markup.Get("StringFormat"),
				Source = markup.Get("Source") is Markup source ? Evaluate(source, ctx) : null,
			};
		}

		static Markup ParseMarkup(string s)
		{
			int i = 0;
			return ParseMarkupAt(s, ref i);
		}

		// "{Name positional, Key=value, Key='quoted', Key={Nested ...}}"
		static Markup ParseMarkupAt(string s, ref int i)
		{
			i++;
			SkipSpace(s, ref i);
			int start = i;
			while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}' && s[i] != ',')
				i++;
			var name = s.Substring(start, i - start);
			var markup = new Markup { Name = name.Substring(name.IndexOf(':') + 1) };
			while (true)
			{
				SkipSpace(s, ref i);
				if (s[i] == '}')
				{
					i++;
					return markup;
				}
				int save = i;
				while (char.IsLetterOrDigit(s[i]))
					i++;
				string key = s.Substring(save, i - save);
				SkipSpace(s, ref i);
				if (key.Length > 0 && s[i] == '=')
				{
					i++;
					SkipSpace(s, ref i);
				}
				else
				{
					key = null;
					i = save;
				}
				var value = ReadMarkupValue(s, ref i);
				if (key == null)
					markup.Positional.Add(value);
				else
					markup.Named[key] = value;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ',')
					i++;
			}
		}

		static object ReadMarkupValue(string s, ref int i)
		{
			if (s[i] == '{')
				return ParseMarkupAt(s, ref i);
			if (s[i] == '\'')
			{
				int end = s.IndexOf('\'', i + 1);
				var quoted = s.Substring(i + 1, end - i - 1);
				i = end + 1;
				return quoted;
			}
			int start = i;
			while (i < s.Length && s[i] != ',' && s[i] != '}')
				i++;
			return s.Substring(start, i - start).Trim();
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		// ---- types ----

		static BindableProperty FindBindableProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var field = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
				if (field != null)
					return (BindableProperty)field.GetValue(null);
			}
			return null;
		}

		static string ContentPropertyName(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

		// "Label", "Grid", "Thickness": a type of the default xmlns.
		Type ResolveTypeName(string name, XElement el) => ResolveType(el.GetDefaultNamespace() + name, el, null);

		Type ResolveType(XName name, XElement el, string typeArguments)
		{
			Type[] args = typeArguments?.Split(',').Select(a => ResolveTypeName(a.Trim(), el)).ToArray();
			string local = name.LocalName + (args == null ? "" : "`" + args.Length);
			string ns = name.NamespaceName;
			Type type;
			lock (s_types)
			{
				if (!s_types.TryGetValue((ns, local), out type))
					s_types[(ns, local)] = type = FindType(ns, local)
						?? throw new XamlParseException("Type " + name.LocalName + " not found in xmlns " + ns);
			}
			return args == null ? type : type.MakeGenericType(args);
		}

		// The forms xmlns, x:Double, or "clr-namespace:N" (the root's assembly) / "clr-namespace:N;assembly=A".
		Type FindType(string ns, string local)
		{
			if (ns == FormsNs)
				return typeof(Element).Assembly.GetType("Xamarin.Forms." + local);
			// Only x:Double is known in this namespace; x:String, x:Int32, x:Boolean and the other
			// x: primitives that Xamarin.Forms provides give null, so ResolveType throws for them.
			if (ns == XNs)
				return local == "Double" ? typeof(double) : null;
			var parts = ns.Substring("clr-namespace:".Length).Split(';');
			var rootAssembly = _root.GetType().Assembly;
			var assembly = parts.Length == 1 ? rootAssembly
				: System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(rootAssembly).Assemblies.FirstOrDefault(a => a.GetName().Name == parts[1].Substring("assembly=".Length))
					?? Assembly.Load(new AssemblyName(parts[1].Substring("assembly=".Length)));
			return assembly.GetType(parts[0] + "." + local);
		}
	}
}
