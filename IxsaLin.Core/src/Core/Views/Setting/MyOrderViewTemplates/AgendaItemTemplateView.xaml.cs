/*
 * Shows one order row bound to an orders record. Tapping it opens StoreOrderView for that order's
 * recid and passes CallPageName along, except when CallPageName is "OrderPage", where the tap does
 * nothing.
 */
using System;

using Xamarin.Forms;

using FFImageLoading.Forms;

namespace IxsaLin.Core
{
	public partial class AgendaItemTemplateView : ContentView , IOrderContentView
	{
		public AgendaItemTemplateView ()
		{
			InitializeComponent ();
		}

        public string CallPageName { get; set; }

        async void OnViewTapped(object sender,EventArgs e)
		{
			orders order = (orders)BindingContext;
            string orderid = order.recid;
            if (CallPageName == "OrderPage")
            {
            }
            else {
                Application.Current.MainPage.Navigation.PushAsync(new StoreOrderView(orderid, CallPageName));
            }



        }
    }
}
