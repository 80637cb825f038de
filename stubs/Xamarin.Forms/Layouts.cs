// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ContentPropertyAttribute : Attribute
	{
		public ContentPropertyAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	public abstract class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));

		public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
	}

	[ContentProperty("Children")]
	public abstract class Layout<T> : Layout where T : View
	{
		internal readonly ElementCollection<T> InternalChildren;

		protected Layout()
		{
			InternalChildren = CreateChildren();
		}

		internal virtual ElementCollection<T> CreateChildren() => new ElementCollection<T>(this);

		public IList<T> Children => InternalChildren;

		public override IEnumerable<Element> LogicalChildren => InternalChildren;
	}

	[ContentProperty("Content")]
	public class ContentView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
			propertyChanged: (b, o, n) => Reparent(b, o, n));

		public View Content
		{
			get { return (View)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };

		internal static void Reparent(BindableObject owner, object oldChild, object newChild)
		{
			if (oldChild is Element o)
				o.Parent = null;
			if (newChild is Element n)
				n.Parent = (Element)owner;
		}
	}

	[ContentProperty("Content")]
	public class ScrollView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
			propertyChanged: (b, o, n) => ContentView.Reparent(b, o, n));

		public View Content
		{
			get { return (View)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
	}

	public enum StackOrientation { Vertical, Horizontal }

	public class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

		public StackOrientation Orientation
		{
			get { return (StackOrientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public double Spacing
		{
			get { return (double)GetValue(SpacingProperty); }
			set { SetValue(SpacingProperty, value); }
		}
	}

	public enum GridUnitType { Absolute, Star, Auto }

	public sealed class RowDefinition
	{
		public GridLength Height { get; set; } = GridLength.Star;
	}

	public sealed class ColumnDefinition
	{
		public GridLength Width { get; set; } = GridLength.Star;
	}

	public sealed class RowDefinitionCollection : Collection<RowDefinition>
	{
	}

	public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition>
	{
	}

	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

		public interface IGridList<T> : IList<T> where T : View
		{
			void Add(View view, int left, int right, int top, int bottom);
		}

		sealed class GridChildren : ElementCollection<View>, IGridList<View>
		{
			public GridChildren(Grid owner) : base(owner)
			{
			}

			public void Add(View view, int left, int right, int top, int bottom)
			{
				SetColumn(view, left);
				SetColumnSpan(view, right - left);
				SetRow(view, top);
				SetRowSpan(view, bottom - top);
				Add(view);
			}
		}

		internal override ElementCollection<View> CreateChildren() => new GridChildren(this);

		public new IGridList<View> Children => (GridChildren)InternalChildren;

		public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();

		public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

		public double RowSpacing
		{
			get { return (double)GetValue(RowSpacingProperty); }
			set { SetValue(RowSpacingProperty, value); }
		}

		public double ColumnSpacing
		{
			get { return (double)GetValue(ColumnSpacingProperty); }
			set { SetValue(ColumnSpacingProperty, value); }
		}

		public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
		public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
		public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
		public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
		public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
		public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
	}

	[Flags]
	public enum AbsoluteLayoutFlags
	{
		None = 0,
		XProportional = 1,
		YProportional = 2,
		WidthProportional = 4,
		HeightProportional = 8,
		PositionProportional = XProportional | YProportional,
		SizeProportional = WidthProportional | HeightProportional,
		All = PositionProportional | SizeProportional
	}

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), default(Rectangle));
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
	}

	public enum ConstraintType { RelativeToParent, RelativeToView, Constant }

	// What a {ConstraintExpression} says; kept, never computed (there is no layout).
	public sealed class Constraint
	{
		internal Constraint(ConstraintType type, string elementName, string property, double factor, double constant)
		{
			Type = type;
			ElementName = elementName;
			Property = property;
			Factor = factor;
			Constant = constant;
		}

		public ConstraintType Type { get; }
		public string ElementName { get; }
		public string Property { get; }
		public double Factor { get; }
		public double Constant { get; }
	}

	public class RelativeLayout : Layout<View>
	{
		public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);
	}
}
