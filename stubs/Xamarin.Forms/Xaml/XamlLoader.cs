// Stand-in for Xamarin.Forms (not served here): written from this project's callers; builds a XAML page's object tree at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
	public static class Extensions
	{
		// Builds the tree the XAML text describes into `view`, its root.
		public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
		{
			XDocument doc;
			try
			{
				doc = XDocument.Parse(xaml);
			}
			catch (System.Xml.XmlException e)
			{
				throw new XamlParseException(e.Message, e);
			}
			new XamlLoader(view, view.GetType().Assembly).LoadRoot(doc.Root);
			return view;
		}
	}

	internal sealed class XamlLoader
	{
		const string FormsNs = "http://xamarin.com/schemas/2014/forms";
		const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

		static readonly Dictionary<(string, string, Assembly), Type> s_types = new Dictionary<(string, string, Assembly), Type>();

		readonly object _root;
		readonly Assembly _rootAssembly;

		sealed class Context
		{
			public NameScope Scope = new NameScope();
			public List<object> Ancestors = new List<object>();
			public List<Action> Deferred = new List<Action>();

			public void RunDeferred()
			{
				foreach (var action in Deferred)
					action();
				Deferred.Clear();
			}
		}

		sealed class Markup
		{
			public string Name;
			public List<object> Positional = new List<object>();
			public Dictionary<string, object> Named = new Dictionary<string, object>();

			public object Get(string key) => Named.TryGetValue(key, out var v) ? v : null;
			public object First(string key) => Positional.Count > 0 ? Positional[0] : Get(key);
		}

		sealed class ReferenceNotFound : Exception
		{
			public ReferenceNotFound(string name) : base("Can not find the object referenced by `" + name + "`")
			{
			}
		}

		public XamlLoader(object root, Assembly rootAssembly)
		{
			_root = root;
			_rootAssembly = rootAssembly;
		}

		public void LoadRoot(XElement el)
		{
			var ctx = new Context();
			if (_root is Element e)
				e.NameScope = ctx.Scope;
			Populate(_root, el, ctx);
			ctx.RunDeferred();
		}

		// ---- elements ----

		object CreateValue(XElement el, Context ctx)
		{
			var type = ResolveType(el.Name, el, (string)el.Attribute(XName.Get("TypeArguments", XNs)));
			if (!el.HasElements && el.Nodes().OfType<XText>().Any() && ContentPropertyName(type) == null)
			{
				var value = FromString(type == typeof(string) ? el.Value : el.Value.Trim(), type, el);
				var name = (string)el.Attribute(XName.Get("Name", XNs));
				if (name != null)
					ctx.Scope.Register(name, value);
				return value;
			}
			if (type == typeof(string))
				return "";
			object obj;
			try
			{
				obj = Activator.CreateInstance(type);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			catch (MissingMethodException e)
			{
				throw new XamlParseException("No parameterless constructor for " + type, e);
			}
			Populate(obj, el, ctx);
			return obj;
		}

		void Populate(object obj, XElement el, Context ctx)
		{
			var name = (string)el.Attribute(XName.Get("Name", XNs));
			if (name != null)
				ctx.Scope.Register(name, obj);
			ctx.Ancestors.Add(obj);
			try
			{
				var attributes = el.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.NamespaceName != XNs);
				if (obj is Setter)
					attributes = attributes.OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1);
				foreach (var attr in attributes.ToList())
					ApplyAttribute(obj, el, attr, ctx);

				foreach (var child in el.Elements())
				{
					if (child.Name.LocalName.Contains("."))
						ApplyPropertyElement(obj, child, ctx);
					else if (obj is DataTemplate template)
						template.LoadTemplate = TemplateLoader(child, ctx);
					else
						AddChild(obj, CreateValue(child, ctx), child);
				}

				if (!el.HasElements && el.Nodes().OfType<XText>().Any(t => !string.IsNullOrWhiteSpace(t.Value)))
				{
					var content = ContentPropertyName(obj.GetType()) ?? throw new XamlParseException(obj.GetType().Name + " takes no text");
					SetMember(obj, content, el.Value, el, ctx);
				}
			}
			finally
			{
				ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1);
			}
		}

		// Each row gets its own tree and its own name scope.
		Func<object> TemplateLoader(XElement child, Context ctx)
		{
			var ancestors = ctx.Ancestors.ToList();
			return () =>
			{
				var tctx = new Context { Ancestors = ancestors.ToList() };
				var content = CreateValue(child, tctx);
				if (content is Element e)
					e.NameScope = tctx.Scope;
				tctx.RunDeferred();
				return content;
			};
		}

		void ApplyPropertyElement(object obj, XElement propEl, Context ctx)
		{
			var local = propEl.Name.LocalName;
			int dot = local.IndexOf('.');
			var ownerType = ResolveType(XName.Get(local.Substring(0, dot), propEl.Name.NamespaceName), propEl, null);
			string property = local.Substring(dot + 1);
			var values = propEl.Elements().Select(c => (Element: c, Value: CreateValue(c, ctx))).ToList();
			if (!ownerType.IsInstanceOfType(obj))
			{
				var bp = FindBindableProperty(ownerType, property) ?? throw new XamlParseException("No attached property " + local);
				((BindableObject)obj).SetValue(bp, values.Single().Value);
				return;
			}
			if (values.Count == 1)
				SetOrAdd(obj, property, values[0].Value, values[0].Element, ctx);
			else
				foreach (var v in values)
					SetOrAdd(obj, property, v.Value, v.Element, ctx);
		}

		void AddChild(object parent, object child, XElement childEl)
		{
			if (parent is ResourceDictionary rd)
			{
				AddResource(rd, child, childEl);
				return;
			}
			var content = ContentPropertyName(parent.GetType());
			if (content != null)
				SetOrAdd(parent, content, child, childEl, null);
			else if (parent is IList list)
				list.Add(child);
			else
				throw new XamlParseException(parent.GetType().Name + " can not hold a " + childEl.Name.LocalName);
		}

		static void AddResource(ResourceDictionary rd, object value, XElement el)
		{
			var key = (string)el.Attribute(XName.Get("Key", XNs));
			if (key != null)
				rd.Add(key, value);
			else if (value is Style style)
				rd.Add(style);
			else
				throw new XamlParseException("Resources need an x:Key: " + el.Name.LocalName);
		}

		// A value that fits the property is set; otherwise it is added to the collection the property holds.
		void SetOrAdd(object obj, string property, object value, XElement valueEl, Context ctx)
		{
			var prop = ValueConverter.FindProperty(obj.GetType(), property)
				?? throw new XamlParseException("No property " + property + " on " + obj.GetType().Name);
			if (value != null && !prop.PropertyType.IsInstanceOfType(value))
			{
				var current = prop.GetValue(obj);
				if (current is ResourceDictionary rd)
				{
					AddResource(rd, value, valueEl);
					return;
				}
				if (current is IList list)
				{
					list.Add(value);
					return;
				}
			}
			SetMember(obj, property, value, valueEl, ctx);
		}

		// ---- attributes ----

		void ApplyAttribute(object obj, XElement el, XAttribute attr, Context ctx)
		{
			try
			{
				ApplyAttributeCore(obj, el, attr, ctx);
			}
			catch (ReferenceNotFound)
			{
				ctx.Deferred.Add(() => ApplyAttributeCore(obj, el, attr, ctx));
			}
		}

		void ApplyAttributeCore(object obj, XElement el, XAttribute attr, Context ctx)
		{
			string name = attr.Name.LocalName;
			string raw = attr.Value;

			if (obj is Setter setter)
			{
				ApplySetterAttribute(setter, el, name, raw, ctx);
				return;
			}

			int dot = name.IndexOf('.');
			if (dot > 0)
			{
				var ns = attr.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : attr.Name.Namespace;
				var ownerType = ResolveType(ns + name.Substring(0, dot), el, null);
				var bp = FindBindableProperty(ownerType, name.Substring(dot + 1));
				if (bp == null || !(obj is BindableObject bo))
					throw new XamlParseException("No attached property " + name + " for " + obj.GetType().Name);
				ApplyToBindable(bo, bp, raw, el, ctx);
				return;
			}

			var ev = obj.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
			if (ev != null)
			{
				ev.AddEventHandler(obj, Handler(ev, raw));
				return;
			}

			var property = FindBindableProperty(obj.GetType(), name);
			if (property != null && obj is BindableObject target)
			{
				ApplyToBindable(target, property, raw, el, ctx);
				return;
			}

			object value = IsMarkup(raw) ? Evaluate(ParseMarkup(raw), el, ctx) : raw;
			SetMember(obj, name, value, el, ctx);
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
					target.SetBinding(property, MakeBinding(markup, el, ctx));
					break;
				case "DynamicResource":
					target.SetDynamicResource(property, (string)markup.First("Key"));
					break;
				default:
					target.SetValue(property, ValueConverter.Convert(Evaluate(markup, el, ctx), property.ReturnType));
					break;
			}
		}

		void ApplySetterAttribute(Setter setter, XElement el, string name, string raw, Context ctx)
		{
			if (name == "Property")
			{
				var style = ctx.Ancestors.OfType<Style>().LastOrDefault() ?? throw new XamlParseException("A Setter must be in a Style");
				int dot = raw.IndexOf('.');
				var owner = dot < 0 ? style.TargetType : ResolveTypeName(raw.Substring(0, dot), el);
				setter.Property = FindBindableProperty(owner, raw.Substring(dot + 1))
					?? throw new XamlParseException("No bindable property " + raw + " on " + owner?.Name);
			}
			else if (name == "Value")
			{
				var type = setter.Property?.ReturnType ?? typeof(object);
				if (IsMarkup(raw))
				{
					var markup = ParseMarkup(raw);
					if (markup.Name != "StaticResource")
						throw new XamlParseException("A Setter's value takes only {StaticResource}: " + raw);
					setter.Value = ValueConverter.Convert(Evaluate(markup, el, ctx), type);
				}
				else
					setter.Value = FromString(raw, type, el);
			}
			else
				throw new XamlParseException("No property " + name + " on Setter");
		}

		void SetMember(object obj, string name, object value, XElement el, Context ctx)
		{
			var bp = FindBindableProperty(obj.GetType(), name);
			if (bp != null && obj is BindableObject bo)
			{
				bo.SetValue(bp, value is string s ? FromString(s, bp.ReturnType, el) : ValueConverter.Convert(value, bp.ReturnType));
				return;
			}
			var prop = ValueConverter.FindProperty(obj.GetType(), name);
			if (prop == null || !prop.CanWrite)
				throw new XamlParseException("No property, bindable property, or event found for '" + name + "' on " + obj.GetType().Name);
			prop.SetValue(obj, value is string str ? FromString(str, prop.PropertyType, el) : ValueConverter.Convert(value, prop.PropertyType));
		}

		object FromString(string s, Type type, XElement el)
		{
			if (type == typeof(Type))
				return ResolveTypeName(s, el);
			try
			{
				return ValueConverter.Convert(s, type);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
			{
				throw new XamlParseException("Cannot convert \"" + s + "\" into " + type.Name + " (" + el.Name.LocalName + ")", e);
			}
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

		static bool IsMarkup(string s) => s.StartsWith("{") && !s.StartsWith("{}");

		object Evaluate(Markup markup, XElement el, Context ctx)
		{
			switch (markup.Name)
			{
				case "StaticResource":
					return FindStaticResource((string)markup.First("Key"), ctx);
				case "Reference":
					var name = (string)markup.First("Name");
					return ctx.Scope.Find(name) ?? throw new ReferenceNotFound(name);
				case "ConstraintExpression":
					return new Constraint(
						(ConstraintType)Enum.Parse(typeof(ConstraintType), (string)markup.Get("Type") ?? "RelativeToParent"),
						(string)markup.Get("ElementName"),
						(string)markup.Get("Property"),
						markup.Get("Factor") is string f ? (double)FromString(f, typeof(double), el) : 1,
						markup.Get("Constant") is string c ? (double)FromString(c, typeof(double), el) : 0);
				default:
					throw new XamlParseException("{" + markup.Name + "} can not be used here");
			}
		}

		Binding MakeBinding(Markup markup, XElement el, Context ctx)
		{
			var binding = new Binding((string)markup.First("Path"));
			foreach (var pair in markup.Named)
			{
				switch (pair.Key)
				{
					case "Path":
						break;
					case "Mode":
						binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), (string)pair.Value);
						break;
					case "StringFormat":
						binding.StringFormat = (string)pair.Value;
						break;
					case "Source":
						binding.Source = pair.Value is Markup m ? Evaluate(m, el, ctx) : pair.Value;
						break;
					default:
						throw new XamlParseException("Binding." + pair.Key + " is not supported");
				}
			}
			return binding;
		}

		// The XAML ancestors' resources (nearest first), then the application's. A missing key is an error, as in XF.
		static object FindStaticResource(string key, Context ctx)
		{
			for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
			{
				object value = null;
				switch (ctx.Ancestors[i])
				{
					case ResourceDictionary rd when rd.TryGetValue(key, out value):
					case VisualElement ve when ve.HasResources && ve.Resources.TryGetValue(key, out value):
					case Application app when app.Resources.TryGetValue(key, out value):
						return value;
				}
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var found))
				return found;
			throw new XamlParseException("StaticResource not found for key " + key);
		}

		static Markup ParseMarkup(string s)
		{
			int i = 0;
			var markup = ParseMarkupAt(s, ref i);
			SkipSpace(s, ref i);
			if (i != s.Length)
				throw new XamlParseException("Bad markup extension: " + s);
			return markup;
		}

		static Markup ParseMarkupAt(string s, ref int i)
		{
			if (s[i] != '{')
				throw new XamlParseException("Bad markup extension: " + s);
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
				if (i >= s.Length)
					throw new XamlParseException("Bad markup extension: " + s);
				if (s[i] == '}')
				{
					i++;
					return markup;
				}
				int save = i;
				while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.' || s[i] == ':'))
					i++;
				string key = s.Substring(save, i - save);
				SkipSpace(s, ref i);
				if (key.Length > 0 && i < s.Length && s[i] == '=')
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
			if (s[i] == '\'' || s[i] == '"')
			{
				char quote = s[i++];
				var sb = new System.Text.StringBuilder();
				while (i < s.Length && s[i] != quote)
				{
					if (s[i] == '\\' && i + 1 < s.Length)
						i++;
					sb.Append(s[i++]);
				}
				i++;
				return sb.ToString();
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
				if (field != null && field.FieldType == typeof(BindableProperty))
					return (BindableProperty)field.GetValue(null);
			}
			return null;
		}

		static string ContentPropertyName(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

		// "Label", "local:Badge" or "x:Double", read with the element's xmlns prefixes.
		Type ResolveTypeName(string name, XElement el)
		{
			int colon = name.IndexOf(':');
			var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(name.Substring(0, colon));
			if (ns == null)
				throw new XamlParseException("Undeclared xmlns prefix in " + name);
			return ResolveType(ns + name.Substring(colon + 1), el, null);
		}

		Type ResolveType(XName name, XElement el, string typeArguments)
		{
			Type[] args = typeArguments?.Split(',').Select(a => ResolveTypeName(a.Trim(), el)).ToArray();
			string local = name.LocalName + (args == null ? "" : "`" + args.Length);
			string ns = name.NamespaceName;
			Type type;
			lock (s_types)
			{
				if (!s_types.TryGetValue((ns, local, _rootAssembly), out type))
				{
					type = FindType(ns, local);
					s_types[(ns, local, _rootAssembly)] = type;
				}
			}
			if (type == null)
				throw new XamlParseException("Type " + name.LocalName + " not found in xmlns " + ns);
			return args == null ? type : type.MakeGenericType(args);
		}

		Type FindType(string ns, string local)
		{
			if (ns == FormsNs)
				return typeof(Element).Assembly.GetType("Xamarin.Forms." + local);
			if (ns == XNs)
			{
				switch (local)
				{
					case "Double": return typeof(double);
					case "Int32": return typeof(int);
					case "Boolean": return typeof(bool);
					case "String": return typeof(string);
					case "Object": return typeof(object);
					default: return null;
				}
			}
			const string prefix = "clr-namespace:";
			if (!ns.StartsWith(prefix))
				return null;
			string clrNs = null, assemblyName = null;
			foreach (var part in ns.Substring(prefix.Length).Split(';'))
			{
				var p = part.Trim();
				if (p.StartsWith("assembly="))
					assemblyName = p.Substring("assembly=".Length).Trim();
				else if (clrNs == null)
					clrNs = p;
			}
			var assembly = assemblyName == null ? _rootAssembly
				: System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(_rootAssembly).Assemblies.FirstOrDefault(a => a.GetName().Name == assemblyName)
					?? Assembly.Load(new AssemblyName(assemblyName));
			return assembly.GetType(clrNs + "." + local);
		}
	}
}
