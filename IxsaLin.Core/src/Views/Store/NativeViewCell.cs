/*
 * Declares a ViewCell subclass whose constructor does nothing beyond the base.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public class NativeViewCell : ViewCell
	{
		public NativeViewCell()
		{
		}
	}
}
