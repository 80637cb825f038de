/*
 * Checkout confirmation page: on construction it sends the cart in cmyorder.Instance.order to the
 * store API as a placed order, then shows the returned line items and totals. The returned record
 * in _rec is shared state. Applying a coupon code replaces it. The member-score buttons change its
 * couponamount locally and copy the value back into the cart order. Confirming sends its data to
 * the API. After a successful confirm, the cart is reset, "OrderCompleted" is broadcast through
 * MessagingCenter and a PurchaseResult page is pushed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;
using FFImageLoading.Forms;

namespace IxsaLin.Core
{
    public partial class ProductViewConPayment : ContentPage
    {
        /// <summary>
        /// Latest priced order from the API. The member-score handlers read _rec.data directly and
        /// rely on CreateOrder disabling their buttons on every failure path.
        /// </summary>
        osorder_result _rec;

        public ProductViewConPayment()
        {
			
            InitializeComponent();
			
            //disable navigation bar
            NavigationPage.SetHasNavigationBar(this, false);

            // Gives _rec a non-null value before the asynchronous CreateOrder replaces it with the
            // API result.
            _rec = new osorder_result();

            // CreateOrder is async void, so the constructor returns at its first await, before the
            // order is priced.
            CreateOrder();
        }

        

        #region services

        //place order
		private async void CreateOrder()
		{
			// Confirm stays disabled until pricing succeeds; on any failure path below it is never
			// re-enabled.
			btnConfirmOrder.IsEnabled = false;
			// Non-members get a different button label and no member-score panel.
			if (OnlineStoreApiService.Instance.userid == "NONMEMBER")
			{
				btnConfirmOrder.Text = "確認定單 (非會員)";
				memberscorepanel.IsVisible = false;
			}

			UserDialogs.Instance.ShowLoading(StringResources.msg_loading);
			_rec = await PlaceOrder();

			if (_rec == null)
			{
				btnMemberScoreAd.IsEnabled = false;
				btnMemberScoreDe.IsEnabled = false;
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.Alert("API Failed!");
				return;
			}
			if (_rec.data == null)
			{
				btnMemberScoreAd.IsEnabled = false;
				btnMemberScoreDe.IsEnabled = false;
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.Alert("API Failed!");
				return;
			}
			// The API reports success as the string "false" or "true", not a bool.
			if (_rec.success == "false")
			{
				btnMemberScoreAd.IsEnabled = false;
				btnMemberScoreDe.IsEnabled = false;
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.Alert("Invalid Order");
				return;
			}

			// With no member score there is nothing to redeem, so both adjust buttons are
			// disabled.
			if (_rec.data.memberscore == 0)
			{
				btnMemberScoreAd.IsEnabled = false;
				btnMemberScoreDe.IsEnabled = false;
			}
			else
			{
				btnMemberScoreAd.IsEnabled = true;
				btnMemberScoreDe.IsEnabled = true;
			}

			//bind order 
			if (_rec.data != null)
			{
				// Each line item becomes an 8-column grid: the image takes column 0 and the label
				// spans columns 1 to 7 (left 1, right 8).
				foreach (var order in _rec.data.orderdetail)
				{
					string image = "blank_logo.png";
					Aspect aspect = Aspect.AspectFit;

					// Items without an image fall back to blank_logo.png with AspectFit; real
					// images use AspectFill.
					if (!String.IsNullOrEmpty(order.itemimage))
					{
						image = order.itemimage;
						aspect = Aspect.AspectFill;
					}

					// Items with quantity below 1 are not shown.
					if (order.quantity >= 1)
					{
						// For example, itemname "Tea" with quantity 2 gives "Tea X 2".
						string title = string.Format("{0} X {1}", order.itemname, order.quantity.ToString());

						var grid = new Grid
						{
							HeightRequest = 40,
							VerticalOptions = LayoutOptions.FillAndExpand,
							RowDefinitions = {
								new RowDefinition { Height = GridLength.Auto },
							},
							ColumnDefinitions = {
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
							}
						};

						grid.Children.Add(new Image
						{
							Source = image,
							WidthRequest = 40,
							HeightRequest = 40,
							Aspect = aspect
						}, 0, 1, 0, 1);

						grid.Children.Add(new Label
						{
							VerticalTextAlignment = TextAlignment.Center,
							Text = title,
							FontSize = (double)Application.Current.Resources["SmallFontSize"]
						}, 1, 8, 0, 1);

						productlist.Children.Add(grid);

					}
				} //foreach

				txtSubtotal.Text = string.Format("HKD${0:N}", _rec.data.totalamount);
				txtShipfee.Text = string.Format("HKD${0:N}", _rec.data.deliverycharge);
				// N0 shows the score-based amount with no decimals, unlike the N used for the
				// other amounts.
				txtCouponfee.Text = string.Format("HKD${0:N0}", _rec.data.couponamount, _rec.data.memberscore);
				txtTotal.Text = string.Format("HKD${0:N}", _rec.data.billamount);


				UserDialogs.Instance.HideLoading();
				btnConfirmOrder.IsEnabled = true;




			}
		} //create order

		/// <summary>
		/// Sends the whole cart order; used both for the first pricing and for re-pricing after a
		/// coupon code is entered.
		/// </summary>
		public async Task<osorder_result> PlaceOrder()
        {
            //map model
            return await OnlineStoreApiService.Instance.SetPlaceOrder(cmyorder.Instance.order);
        }

        /// <summary>
        /// Sends _rec.data, including any couponamount changed locally with the score buttons.
        /// </summary>
        public async Task<osorder_result> ConfirmOrder()
        {
            if (_rec == null)
            {
                return null;
            }
			
            return await OnlineStoreApiService.Instance.SetConfirmOrder(_rec.data);
        }


        #endregion

        #region ui events

        public async void btnCouponCode_clicked(object sender, EventArgs e)
        {
            btnConfirmOrder.IsEnabled = false;

            UserDialogs.Instance.ShowLoading(StringResources.msg_loading);
            // The code is written into the shared cart order so that re-placing the order applies
            // it.
            cmyorder.Instance.order.couponcode = txtCouponCode.Text;
            var result = await PlaceOrder();

            // On failure the previous _rec and displayed totals are kept.
            if (result == null || result.data == null)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert("API Failed!");
                btnConfirmOrder.IsEnabled = true;
                return;
            }
            _rec = result;

            txtSubtotal.Text = string.Format("HKD${0:N}", _rec.data.totalamount);
            txtShipfee.Text = string.Format("HKD${0:N}", _rec.data.deliverycharge); //運費
            txtCouponfee.Text = string.Format("HKD${0:N0}", _rec.data.couponamount, _rec.data.memberscore); //使用開會員積分
            txtTotal.Text = string.Format("HKD${0:N}", _rec.data.billamount);
            txtDiscount.Text = string.Format("HKD${0:N}", _rec.data.discountamount); //results for coupon code

            UserDialogs.Instance.HideLoading();

            // A server message about the code is shown and the input is cleared so the same code
            // is not resent.
            if (!String.IsNullOrEmpty(_rec.data.couponcodemessage))
            {
                UserDialogs.Instance.Alert(_rec.data.couponcodemessage);
                txtCouponCode.Text = "";
            }

            // The discount row appears only when the discount is at least 1.
            if (_rec.data.discountamount >= 1)
            {
                discountpanel.IsVisible = true;
            }
            else
            {
                discountpanel.IsVisible = false;
            }

            btnConfirmOrder.IsEnabled = true;

        }

        public async void btnMemberScoreAd_clicked(object sender, EventArgs e)
        {
            // Steps up by one, then is clamped to the member score available.
            _rec.data.couponamount += 1;
            if (_rec.data.couponamount >= _rec.data.memberscore)
            {
                _rec.data.couponamount = _rec.data.memberscore;
            }

            // Amount of goods after the coupon-code discount, before delivery.
            decimal price = _rec.data.totalamount - _rec.data.discountamount;

            //Not less than 1
            if (_rec.data.couponamount >= (price - 1M))
            {
                // Keeps at least 1 to pay for goods. Example: totalamount 50 and discountamount 10
                // give price 40, so couponamount is capped at 39. Math.Max stops the value going
                // negative when price is below 1.
                _rec.data.couponamount = Math.Max(price - 1M, 0);
            }

            cmyorder.Instance.order.couponamount = _rec.data.couponamount;
            txtCouponfee.Text = string.Format("HKD${0:N0}", _rec.data.couponamount, _rec.data.memberscore);
            // The total is recomputed locally rather than taken from billamount: totalamount +
            // deliverycharge - discountamount - couponamount.
            txtTotal.Text = string.Format("HKD${0:N}",
                    (_rec.data.totalamount) +
                    _rec.data.deliverycharge -
                    _rec.data.discountamount -
                    _rec.data.couponamount);
        }

        public async void btnMemberScoreDe_clicked(object sender, EventArgs e)
        {
            // Never goes below zero. No upper clamp is needed because decrementing only lowers the
            // value.
            if (_rec.data.couponamount == 0)
            {
                return;
            }
            _rec.data.couponamount -= 1;
            cmyorder.Instance.order.couponamount = _rec.data.couponamount;
            txtCouponfee.Text = string.Format("HKD${0:N0}", _rec.data.couponamount, _rec.data.memberscore);
            txtTotal.Text = string.Format("HKD${0:N}",
                    (_rec.data.totalamount) +
                    _rec.data.deliverycharge -
                    _rec.data.discountamount -
                    _rec.data.couponamount);
        }

        public async void ConfirmOrder_clicked(object sender, EventArgs e)
        {
            btnConfirmOrder.IsEnabled = false;

            UserDialogs.Instance.ShowLoading(StringResources.msg_loading);

            var x = await ConfirmOrder();

            UserDialogs.Instance.HideLoading();

            if (x == null)
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_confirmorder);
                btnConfirmOrder.IsEnabled = true;
                return;
            }
            // Any response other than "true" is treated as failure and lets the user retry.
            if (x.success == "true")
            {
				//empty cart here
				cmyorder.Instance.order = new oplacesorder();
				// The cart gets a fresh empty detail list so later readers find an empty list
				// instead of null.
				cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();

				//broadcast
				MessagingCenter.Send(this, "OrderCompleted");

                // Pushed only after the cart is cleared and the broadcast is sent.
                await Navigation.PushAsync(new PurchaseResult());
            }
            else
            {
                UserDialogs.Instance.Alert(StringResources.msg_invalidinput_confirmorder);
                btnConfirmOrder.IsEnabled = true;
            }
        }


        #endregion
    }
}
