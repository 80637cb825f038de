using Xamarin.Forms;

namespace IxsaLin.Core
{
	public class Badge : ContentView
	{
		readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

		/// <summary>
		/// Each change callback pushes the value into the inner label or the view.
		/// </summary>
		public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create ("BadgeText", typeof(string), typeof(Badge), "",
			propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable)._label.Text = (string)newValue);

		public static readonly BindableProperty BadgeTextColorProperty = BindableProperty.Create ("BadgeTextColor", typeof(Color), typeof(Badge), Color.White,
			propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable)._label.TextColor = (Color)newValue);

		/// <summary>
		/// Sets the view's own BackgroundColor, not the label's.
		/// </summary>
		public static readonly BindableProperty BadgeBackgroundColorProperty = BindableProperty.Create ("BadgeBackgroundColor", typeof(Color), typeof(Badge), Color.Gray,
			propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable).BackgroundColor = (Color)newValue);

		public Badge ()
		{
			// A default value never raises propertyChanged, so the white-on-gray defaults are
			// applied by hand here.
			Content = _label;
			_label.TextColor = BadgeTextColor;
			BackgroundColor = BadgeBackgroundColor;
		}

		public string BadgeText {
			get { return (string)GetValue (BadgeTextProperty); }
			set { SetValue (BadgeTextProperty, value); }
		}

		public Color BadgeTextColor {
			get { return (Color)GetValue (BadgeTextColorProperty); }
			set { SetValue (BadgeTextColorProperty, value); }
		}

		public Color BadgeBackgroundColor {
			get { return (Color)GetValue (BadgeBackgroundColorProperty); }
			set { SetValue (BadgeBackgroundColorProperty, value); }
		}
	}
}
