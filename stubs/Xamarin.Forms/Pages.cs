// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public class Application : Element
	{
		Page _mainPage;

		public Application()
		{
			Current = this;
		}

		public static Application Current { get; set; }

		public Page MainPage
		{
			get { return _mainPage; }
			set
			{
				if (_mainPage != null)
					_mainPage.Parent = null;
				_mainPage = value;
				if (value != null)
					value.Parent = this;
			}
		}

		public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

		public override IEnumerable<Element> LogicalChildren => _mainPage == null ? Enumerable.Empty<Element>() : new Element[] { _mainPage };
	}

	public class Page : VisualElement
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

		// The dialog hook: (page, title, message, accept, cancel) -> the answer. With no hook an alert answers false at once.
		public static Func<Page, string, string, string, string, Task<bool>> AlertHandler { get; set; }

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public Task DisplayAlert(string title, string message, string cancel)
		{
			return DisplayAlert(title, message, null, cancel);
		}

		public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var handler = AlertHandler;
			return handler == null ? Task.FromResult(false) : handler(this, title, message, accept, cancel);
		}
	}

	[ContentProperty("Content")]
	public class ContentPage : Page
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
			propertyChanged: (b, o, n) => ContentView.Reparent(b, o, n));

		public View Content
		{
			get { return (View)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
	}

	public interface INavigation
	{
		IReadOnlyList<Page> NavigationStack { get; }
		Task PushAsync(Page page);
		Task PushAsync(Page page, bool animated);
		Task<Page> PopAsync();
		Task<Page> PopAsync(bool animated);
	}

	public class NavigationPage : Page
	{
		public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.Create("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

		readonly List<Page> _stack = new List<Page>();

		public NavigationPage(Page root)
		{
			PushAsync(root, false);
		}

		public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

		public Page CurrentPage => _stack.Count == 0 ? null : _stack[_stack.Count - 1];

		internal IReadOnlyList<Page> Stack => _stack.AsReadOnly();

		public override IEnumerable<Element> LogicalChildren => _stack.ToList();

		public Task PushAsync(Page page, bool animated)
		{
			if (_stack.Contains(page))
				throw new InvalidOperationException("Page must not already be on the NavigationPage");
			page.Parent = this;
			_stack.Add(page);
			// Pushes the page asked for before it was on a NavigationPage are carried out now.
			page.NavigationProxy.Flush(this);
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync(bool animated)
		{
			if (_stack.Count <= 1)
				return Task.FromResult<Page>(null);
			var page = _stack[_stack.Count - 1];
			_stack.RemoveAt(_stack.Count - 1);
			page.Parent = null;
			return Task.FromResult(page);
		}
	}

	public class MasterDetailPage : Page
	{
		public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false);

		Page _master;
		Page _detail;

		/// <summary>
		/// No Title check: XF throws InvalidOperationException when a Master page without a Title
		/// is set; here any page, and null, is taken.
		/// </summary>
		public Page Master
		{
			get { return _master; }
			set { Swap(ref _master, value); }
		}

		public Page Detail
		{
			get { return _detail; }
			set { Swap(ref _detail, value); }
		}

		public bool IsPresented
		{
			get { return (bool)GetValue(IsPresentedProperty); }
			set { SetValue(IsPresentedProperty, value); }
		}

		public override IEnumerable<Element> LogicalChildren => new Element[] { _master, _detail }.Where(p => p != null);

		void Swap(ref Page field, Page value)
		{
			if (field != null)
				field.Parent = null;
			field = value;
			if (value != null)
				value.Parent = this;
		}
	}

	// An element's Navigation: it works on the NavigationPage its page is on. A page not yet on one keeps the
	// pages pushed meanwhile (they are its NavigationStack) and hands them on when it is put on one.
	internal sealed class NavigationProxy : INavigation
	{
		readonly VisualElement _owner;
		readonly List<Page> _pending = new List<Page>();

		public NavigationProxy(VisualElement owner)
		{
			_owner = owner;
		}

		NavigationPage Host
		{
			get
			{
				for (Element e = _owner; e != null; e = e.Parent)
					if (e is NavigationPage nav)
						return nav;
				return null;
			}
		}

		NavigationProxy PageProxy
		{
			get
			{
				for (Element e = _owner; e != null; e = e.Parent)
					if (e is Page page)
						return page.NavigationProxy;
				throw new InvalidOperationException("The view is not on a page");
			}
		}

		public IReadOnlyList<Page> NavigationStack
		{
			get
			{
				var host = Host;
				if (host != null)
					return host.Stack;
				for (Element e = _owner; e != null; e = e.Parent)
					if (e is Page page)
						return page.NavigationProxy._pending.AsReadOnly();
				return new List<Page>().AsReadOnly();
			}
		}

		public Task PushAsync(Page page) => PushAsync(page, true);

		public Task PushAsync(Page page, bool animated)
		{
			var host = Host;
			if (host != null)
				return host.PushAsync(page, animated);
			PageProxy._pending.Add(page);
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync() => PopAsync(true);

		public Task<Page> PopAsync(bool animated)
		{
			var host = Host;
			if (host != null)
				return host.PopAsync(animated);
			var pending = PageProxy._pending;
			if (pending.Count == 0)
				return Task.FromResult<Page>(null);
			var page = pending[pending.Count - 1];
			pending.RemoveAt(pending.Count - 1);
			return Task.FromResult(page);
		}

		internal void Flush(NavigationPage host)
		{
			var pages = _pending.ToList();
			_pending.Clear();
			foreach (var page in pages)
				host.PushAsync(page, false);
		}
	}
}
