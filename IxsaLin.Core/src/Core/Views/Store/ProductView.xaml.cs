/*
 * Product detail page for one record id, with an add-to-basket button. The constructor starts
 * LoadData without waiting, which fetches through LoadProductAsync, formats a display price and
 * sets BindingContext. The select button adds or increments a line for this product in the shared
 * cmyorder.Instance.order basket, relabels itself with the line count and sends "AddToBasket"
 * through MessagingCenter. Until loading finishes, _rec stays null and taps do nothing.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    public partial class ProductView : ContentPage
    {
        ositeminfo _rec;
        /// <summary>
        /// Used as the basket line's itemid and as the key for finding an existing line, so it must
        /// match the loaded product.
        /// </summary>
        string _recid;
        public ProductView (string recid)
        {
            _recid = recid;
            InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, false);
            // LoadData is async void, so the constructor returns before the product arrives and
            // the bindings fill in later.
            LoadData(recid);
            if (cmyorder.Instance.order != null)
            {
                // The count is the number of distinct basket lines, not the total quantity.
                btnSelect.Text = string.Format("{0} ({1})", "加入購物籃", cmyorder.Instance.order.orderdetail.Count);
            }
        }


        public async void LoadData(string recid)
        {
            List<ositeminfo> recs = await LoadProductAsync(recid);
            // An empty or failed fetch leaves _rec null and BindingContext unset.
            if (recs == null || recs.Count == 0)
                return;

            _rec = recs[0];
            _rec.isnormal = true;
            _rec.isshowdiscount = false;


            if (string.IsNullOrEmpty(_rec.currencycode))
            {
                _rec.currencycode = "HKD";
            }

            // With N1 formatting, price 12.34 with no currency code gives "HKD 12.3".
            _rec.displayprice = string.Format("{0} {1}", _rec.currencycode, string.Format("{0:N1}",_rec.price));
            if (_rec.discountpercent != 0)
            {
                // Any nonzero discount replaces the text: price 12.34 at 10 percent is 12.34 × 0.9
                // = 11.106, rounded to 11.1, giving "HKD 11.1".
                _rec.displayprice = string.Format("{0} {1}", _rec.currencycode, (float)Math.Round(_rec.price * ((100 - _rec.discountpercent)/100f),1));
                _rec.isnormal = false;
                _rec.isshowdiscount = true;

            }

            BindingContext = _rec;

        }


        public async void btnShare_OnClicked()
        {
           
        }

        public async void btnSelect_clicked(object sender, EventArgs e)
        {
            uint _animationTime = 100;
            //把圖片放大一點再縮小 同樣的時間
            await btnSelect.ScaleTo(1.2, _animationTime); //變大到最大
            // The shrink is not awaited, so the basket update runs while it animates.
            btnSelect.ScaleTo(1, _animationTime); //縮小到原來size

            if (_rec == null)
                return;

            if (cmyorder.Instance.order == null)
            {
                cmyorder.Instance.order = new oplacesorder();
                cmyorder.Instance.order.orderdetail = new List<oplacesorderdetail>();
            }
            // A new record is always built from the current _rec and replaces any existing line
            // rather than editing it.
            oplacesorderdetail rec = new oplacesorderdetail();
            rec.itemid = _recid;
            rec.quantity = 1;
            rec.itemname = _rec.name;
            rec.itemrefcode = _rec.refcode;
            rec.unitprice = _rec.price;
            rec.unit = _rec.unit;
            rec.discountpercent = _rec.discountpercent;
            rec.unittext = _rec.unittext;
            rec.subtotal = _rec.price;
            rec.itemimage = _rec.itemimage;

            // Looking up by itemid keeps one line per product, so repeated taps raise the quantity
            // instead of adding lines.
            int findindex = cmyorder.Instance.order.orderdetail.FindIndex(c => c.itemid == _recid);
            if (findindex >= 0)
            {
                // The quantity is carried over from the existing line before it is incremented.
                rec.quantity = cmyorder.Instance.order.orderdetail[findindex].quantity;
                rec.quantity += 1;
                //要計算折扣後的金額
                if (rec.discountpercent >= 1)
                {
                    // The unit price 50 at 20 percent gives 40, so at quantity 3 the subtotal is
                    // 120.
                    float newprice = (float)Math.Round(rec.unitprice * ((100 - rec.discountpercent) / 100f),1);
                    rec.subtotal = rec.quantity * newprice;
                } else { 
                    rec.subtotal = rec.quantity * rec.unitprice;
                }

                cmyorder.Instance.order.orderdetail[findindex] = rec;
            }
            else {
                //要計算折扣後的金額
                if (rec.discountpercent >= 1)
                {
                    float newprice = (float)Math.Round(rec.unitprice * ((100 - rec.discountpercent) / 100f), 1);
                    // A new line has quantity 1, so its subtotal is the discounted unit price;
                    // otherwise it keeps the undiscounted price set above.
                    rec.subtotal = newprice;
                }

                cmyorder.Instance.order.orderdetail.Add(rec);
            }

            if (cmyorder.Instance.order != null)
            {
                btnSelect.Text = string.Format("{0} ({1})", "加入購物籃", cmyorder.Instance.order.orderdetail.Count);
            }

            // Subscribers receive this page as the sender.
            MessagingCenter.Send(this, "AddToBasket");
        }

       


        /// <summary>
        /// Returns null when the result is null, success is not the string "true", or data is null;
        /// otherwise it returns a new list of the returned items.
        /// </summary>
        public async Task<List<ositeminfo>> LoadProductAsync(string rid)
        {
            ositeminfo queryinfo = new ositeminfo();
            // The query sets only rid.
            queryinfo.rid = rid;

            ositem_result result = await OnlineStoreApiService.Instance.GetProducts(queryinfo);

            if (result == null)
                return null;

            if (result.success == "true" && result.data != null)
            {
                return new List<ositeminfo>(result.data);
            }
            else {
                return null;
            }
        }
    }
}
