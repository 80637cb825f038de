// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public class Element : BindableObject
	{
		Element _parent;
		internal NameScope NameScope;

		public Element Parent
		{
			get { return _parent; }
			set
			{
				if (_parent == value)
					return;
				_parent = value;
				if (value != null)
					SetInheritedBindingContext(value.BindingContext);
			}
		}

		public string StyleId { get; set; }

		// What a host walks to show the tree: a layout's children, a page's or view's content, a list's rows...
		public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

		internal override IEnumerable<BindableObject> ContextChildren => LogicalChildren;
	}

	internal sealed class NameScope
	{
		readonly Dictionary<string, object> _names = new Dictionary<string, object>();

		public void Register(string name, object value) => _names[name] = value;

		public object Find(string name) => _names.TryGetValue(name, out var v) ? v : null;
	}

	/// <summary>
	/// FindByName reads only this element's own NameScope field, so an element without one throws
	/// NullReferenceException; XF searches up the Parent chain for the nearest scope.
	/// </summary>
	public static class NameScopeExtensions
	{
		// The generated InitializeComponent's look-up of an x:Name in its XAML root's names.
		public static T FindByName<T>(this Element element, string name) => (T)element.NameScope.Find(name);
	}

	// A list whose items become children of its owner (their Parent is set, so BindingContext flows down).
	internal class ElementCollection<T> : Collection<T>
	{
		readonly Element _owner;

		internal ElementCollection(Element owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Only insertion and Clear change Parent: Remove leaves a dropped item's Parent set, and
		/// replacing an item by index parents neither item, whereas XF layouts clear the Parent of
		/// a child they remove.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (item is Element e)
				e.Parent = _owner;
		}

		protected override void ClearItems()
		{
			foreach (var item in this)
				if (item is Element old)
					old.Parent = null;
			base.ClearItems();
		}
	}

	public class VisualElement : Element
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
			propertyChanged: (b, o, n) => ((Style)n)?.Apply(b));

		NavigationProxy _navigation;

		public bool IsVisible
		{
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

		public bool IsEnabled
		{
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}

		public Color BackgroundColor
		{
			get { return (Color)GetValue(BackgroundColorProperty); }
			set { SetValue(BackgroundColorProperty, value); }
		}

		public double HeightRequest
		{
			get { return (double)GetValue(HeightRequestProperty); }
			set { SetValue(HeightRequestProperty, value); }
		}

		public double WidthRequest
		{
			get { return (double)GetValue(WidthRequestProperty); }
			set { SetValue(WidthRequestProperty, value); }
		}

		public double MinimumHeightRequest
		{
			get { return (double)GetValue(MinimumHeightRequestProperty); }
			set { SetValue(MinimumHeightRequestProperty, value); }
		}

		public double MinimumWidthRequest
		{
			get { return (double)GetValue(MinimumWidthRequestProperty); }
			set { SetValue(MinimumWidthRequestProperty, value); }
		}

		public double Opacity
		{
			get { return (double)GetValue(OpacityProperty); }
			set { SetValue(OpacityProperty, value); }
		}

		public double Scale
		{
			get { return (double)GetValue(ScaleProperty); }
			set { SetValue(ScaleProperty, value); }
		}

		public Style Style
		{
			get { return (Style)GetValue(StyleProperty); }
			set { SetValue(StyleProperty, value); }
		}

		// One object per element for its whole life; it reaches the NavigationPage its page is on.
		public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));

		internal NavigationProxy NavigationProxy => (NavigationProxy)Navigation;
	}

	public class View : VisualElement
	{
		public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

		public View()
		{
			GestureRecognizers = new ElementCollection<TapGestureRecognizer>(this);
		}

		public LayoutOptions HorizontalOptions
		{
			get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); }
			set { SetValue(HorizontalOptionsProperty, value); }
		}

		public LayoutOptions VerticalOptions
		{
			get { return (LayoutOptions)GetValue(VerticalOptionsProperty); }
			set { SetValue(VerticalOptionsProperty, value); }
		}

		/// <summary>
		/// Typed for TapGestureRecognizer only, where XF's list takes any IGestureRecognizer.
		/// </summary>
		public IList<TapGestureRecognizer> GestureRecognizers { get; }

		internal override IEnumerable<BindableObject> ContextChildren => base.ContextChildren.Concat(GestureRecognizers);
	}

	public static class ViewExtensions
	{
		// Animations end at once.
		public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250)
		{
			// length is ignored; false is what XF gives for an animation that ran to its end, true
			// meaning it was cancelled.
			view.Scale = scale;
			return Task.FromResult(false);
		}
	}
}
