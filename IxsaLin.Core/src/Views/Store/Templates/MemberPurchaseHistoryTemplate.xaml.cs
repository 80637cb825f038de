/*
 * Code-behind for a XAML content view whose constructor only loads its markup.
 */
using Xamarin.Forms;

namespace IxsaLin.Core
{
	public partial class MemberPurchaseHistorytemplate:ContentView
	{
		public MemberPurchaseHistorytemplate ()
		{
			InitializeComponent ();
		}
	}
}
