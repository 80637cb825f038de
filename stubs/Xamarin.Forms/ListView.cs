// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public abstract class Cell : Element
	{
	}

	[ContentProperty("View")]
	public class ViewCell : Cell
	{
		View _view;

		public View View
		{
			get { return _view; }
			set
			{
				_view = value;
				// A null value throws NullReferenceException and the previous view keeps this cell
				// as its Parent; XF accepts null and detaches the old view.
				value.Parent = this;
			}
		}

		public override IEnumerable<Element> LogicalChildren => _view == null ? Enumerable.Empty<Element>() : new Element[] { _view };
	}

	public class DataTemplate
	{
		// What the XAML loader makes of the template's element.
		internal Func<object> LoadTemplate;

		public object CreateContent() => LoadTemplate();
	}

	/// <summary>
	/// Empty, unlike XF's, which carries the tapped Item and its Group.
	/// </summary>
	public class ItemTappedEventArgs : EventArgs
	{
	}

	public enum SeparatorVisibility { Default, None }

	// One row (a Cell from ItemTemplate, the item as its BindingContext) per item of ItemsSource,
	// built again when ItemsSource or ItemTemplate changes or the collection says it changed.
	public class ListView : View
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView), null,
			propertyChanged: (b, o, n) => ((ListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView), null,
			propertyChanged: (b, o, n) => ((ListView)b).Rebuild());
		/// <summary>
		/// ItemSelected gets EventArgs.Empty, where XF passes SelectedItemChangedEventArgs holding
		/// the new item.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null,
			propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, EventArgs.Empty));
		public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);
		public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
		public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
		public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);

		readonly List<Cell> _cells = new List<Cell>();

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public bool IsPullToRefreshEnabled
		{
			get { return (bool)GetValue(IsPullToRefreshEnabledProperty); }
			set { SetValue(IsPullToRefreshEnabledProperty, value); }
		}

		public ICommand RefreshCommand
		{
			get { return (ICommand)GetValue(RefreshCommandProperty); }
			set { SetValue(RefreshCommandProperty, value); }
		}

		public bool IsRefreshing
		{
			get { return (bool)GetValue(IsRefreshingProperty); }
			set { SetValue(IsRefreshingProperty, value); }
		}

		public SeparatorVisibility SeparatorVisibility
		{
			get { return (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); }
			set { SetValue(SeparatorVisibilityProperty, value); }
		}

		public Color SeparatorColor
		{
			get { return (Color)GetValue(SeparatorColorProperty); }
			set { SetValue(SeparatorColorProperty, value); }
		}

		public bool HasUnevenRows
		{
			get { return (bool)GetValue(HasUnevenRowsProperty); }
			set { SetValue(HasUnevenRowsProperty, value); }
		}

		public int RowHeight
		{
			get { return (int)GetValue(RowHeightProperty); }
			set { SetValue(RowHeightProperty, value); }
		}

		public event EventHandler ItemSelected;
		public event EventHandler<ItemTappedEventArgs> ItemTapped;

		// The rows, in item order.
		public override IEnumerable<Element> LogicalChildren => _cells;

		// A tap on row `index` from the host: SelectedItem is set (raising ItemSelected) and then ItemTapped is raised.
		public void NotifyRowTapped(int index)
		{
			var item = _cells[index].BindingContext;
			SelectedItem = item;
			ItemTapped?.Invoke(this, new ItemTappedEventArgs());
		}

		void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (oldValue is INotifyCollectionChanged oldCollection)
				oldCollection.CollectionChanged -= OnCollectionChanged;
			if (newValue is INotifyCollectionChanged newCollection)
				newCollection.CollectionChanged += OnCollectionChanged;
			Rebuild();
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UiLoop.RunOnUi(Rebuild);
		}

		void Rebuild()
		{
			foreach (var old in _cells)
				old.Parent = null;
			_cells.Clear();
			var template = ItemTemplate;
			var items = ItemsSource;
			if (template != null && items != null)
			{
				foreach (var item in items.Cast<object>().ToList())
				{
					var content = template.CreateContent();
					var cell = content as Cell ?? new ViewCell { View = (View)content };
					cell.BindingContext = item;
					cell.Parent = this;
					_cells.Add(cell);
				}
			}
		}
	}
}
