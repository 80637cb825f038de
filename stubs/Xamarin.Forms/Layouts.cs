// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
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

	public class ScrollView : ContentView
	{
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

	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.Create("Row", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.Create("Column", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty RowSpanProperty = BindableProperty.Create("RowSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.Create("ColumnSpan", typeof(int), typeof(Grid), 1);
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

			/// <summary>
			/// No range checks: XF throws ArgumentOutOfRangeException when left or top is negative,
			/// right is not above left or bottom not above top; here left 2 and right 2 store a
			/// ColumnSpan of 0.
			/// </summary>
			public void Add(View view, int left, int right, int top, int bottom)
			{
				view.SetValue(ColumnProperty, left);
				view.SetValue(ColumnSpanProperty, right - left);
				view.SetValue(RowProperty, top);
				view.SetValue(RowSpanProperty, bottom - top);
				Add(view);
			}
		}

		internal override ElementCollection<View> CreateChildren() => new GridChildren(this);

		public new IGridList<View> Children => (GridChildren)InternalChildren;

		public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

		public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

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
	}

	public enum AbsoluteLayoutFlags { None = 0, PositionProportional = 3, WidthProportional = 4, HeightProportional = 8, All = 15 }

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.Create("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), default(Rectangle));
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.Create("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
	}

	// What a {ConstraintExpression} gives; there is no layout to compute it for.
	public sealed class Constraint
	{
	}

	public class RelativeLayout : Layout<View>
	{
		public static readonly BindableProperty XConstraintProperty = BindableProperty.Create("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty YConstraintProperty = BindableProperty.Create("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty WidthConstraintProperty = BindableProperty.Create("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty HeightConstraintProperty = BindableProperty.Create("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);
	}
}
