/*
 * Gives a CustomLabel subclass a bindable Bold flag, defaulting to false, so bindings, styles and
 * XAML can set it.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public class StrikethroughCustomLabel : CustomLabel, ITextStyle
    {
        public static readonly BindableProperty BoldProperty = BindableProperty.Create(
			nameof(Bold), 
			typeof(bool), 
			typeof(StrikethroughCustomLabel), false);

		public bool Bold
		{
			get
			{ return (bool)GetValue(BoldProperty); }
            set
            { SetValue(BoldProperty, value); }
		}
    }
}
