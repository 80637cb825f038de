// Stand-in for Xamarin.Forms (not served here): written from this project's callers; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public enum TextAlignment { Start, Center, End }

	public enum FontAttributes { None, Bold }

	[ContentProperty("Text")]
	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null);
		public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label), null,
			propertyChanged: (b, o, n) => ((FormattedString)n).Parent = (Label)b);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), -1d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label), FontAttributes.None);
		public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);
		public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public FormattedString FormattedText
		{
			get { return (FormattedString)GetValue(FormattedTextProperty); }
			set { SetValue(FormattedTextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}

		public TextAlignment HorizontalTextAlignment
		{
			get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
			set { SetValue(HorizontalTextAlignmentProperty, value); }
		}

		public TextAlignment VerticalTextAlignment
		{
			get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
			set { SetValue(VerticalTextAlignmentProperty, value); }
		}

		// The old name of HorizontalTextAlignment.
		public TextAlignment XAlign
		{
			get { return HorizontalTextAlignment; }
			set { HorizontalTextAlignment = value; }
		}

		internal override IEnumerable<BindableObject> ContextChildren =>
			FormattedText == null ? base.ContextChildren : base.ContextChildren.Concat(new BindableObject[] { FormattedText });
	}

	[ContentProperty("Spans")]
	public class FormattedString : Element
	{
		public FormattedString()
		{
			Spans = new ElementCollection<Span>(this);
		}

		public IList<Span> Spans { get; }

		internal override IEnumerable<BindableObject> ContextChildren => Spans;

		public override string ToString() => string.Concat(Spans.Select(s => s.Text));
	}

	[ContentProperty("Text")]
	public class Span : Element
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span), "");
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Span), FontAttributes.None);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}
	}

	/// <summary>
	/// This Button has no Command; Xamarin.Forms' Button also runs its Command on a click.
	/// </summary>
	public class Button : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), -1d);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		public event EventHandler Clicked;

		// A click from the host; a disabled button takes none.
		public void SendClicked()
		{
			if (IsEnabled)
				Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// There is no TextChanged or Completed event here, unlike Xamarin.Forms' Entry; text set by
	/// the head's type command shows only through bindings and PropertyChanged.
	/// </summary>
	public class Entry : View
	{
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(Entry), Keyboard.Default);
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Entry), null);
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(Entry), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Entry), Color.Default);
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public bool IsPassword
		{
			get { return (bool)GetValue(IsPasswordProperty); }
			set { SetValue(IsPasswordProperty, value); }
		}

		public Keyboard Keyboard
		{
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}
	}

	public class Editor : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Editor), null);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
	}

	public class Picker : View
	{
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1,
			propertyChanged: (b, o, n) => ((Picker)b).SelectedIndexChanged?.Invoke(b, EventArgs.Empty));

		/// <summary>
		/// This is a plain list: changing it neither clamps SelectedIndex nor raises anything,
		/// whereas Xamarin.Forms' Picker clamps the index again when its items change.
		/// </summary>
		public IList<string> Items { get; } = new List<string>();

		// An index past the items picks the last one.
		public int SelectedIndex
		{
			get { return (int)GetValue(SelectedIndexProperty); }
			// The clamp lives in the setter only, so SetValue or a binding stores any int, unlike
			// Xamarin.Forms, which coerces it in the property; with three items, setting 7 stores
			// 2 and -5 stores -1.
			set { SetValue(SelectedIndexProperty, Math.Max(-1, Math.Min(value, Items.Count - 1))); }
		}

		public event EventHandler SelectedIndexChanged;
	}

	public enum Aspect { AspectFit, AspectFill }

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null);
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public Aspect Aspect
		{
			get { return (Aspect)GetValue(AspectProperty); }
			set { SetValue(AspectProperty, value); }
		}
	}

	public class BoxView : View
	{
	}

	public abstract class WebViewSource
	{
		/// <summary>
		/// Only a string converts here; Xamarin.Forms also converts a Uri.
		/// </summary>
		public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
	}

	public class UrlWebViewSource : WebViewSource
	{
		public string Url { get; set; }
	}

	public class WebView : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView), null);

		public WebViewSource Source
		{
			get { return (WebViewSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}
	}

	public class TapGestureRecognizer : Element
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public event EventHandler Tapped;

		// A tap from the host on the view this recognizer belongs to; a disabled view takes none.
		public void SendTapped(View sender)
		{
			if (sender != null && !sender.IsEnabled)
				return;
			var command = Command;
			if (command != null && command.CanExecute(CommandParameter))
				command.Execute(CommandParameter);
			// Handlers get EventArgs.Empty; Xamarin.Forms passes TappedEventArgs carrying the
			// CommandParameter.
			Tapped?.Invoke(sender, EventArgs.Empty);
		}
	}
}
