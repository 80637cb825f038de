using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    // the basket: the order being put together
    public class cmyorder
    {
        /// <summary>
        /// One app-wide basket. order stays null until a caller creates it, as FavouriteViewModel
        /// does.
        /// </summary>
        public static cmyorder Instance { get; } = new cmyorder();

        public oplacesorder order { get; set; }
    }

    public class oplacesorder
    {
        public string clientid { get; set; }
        public string clientfirstname { get; set; }
        public string clientcorpname { get; set; }
        public string clientmobile { get; set; }
        public string clientmobile1 { get; set; }
        public string clientemail { get; set; }
        public string address1 { get; set; }

        public string couponcode { get; set; }
        public string couponcodemessage { get; set; }

        public decimal totalamount { get; set; }
        public decimal deliverycharge { get; set; }
        public decimal discountamount { get; set; }
        public decimal couponamount { get; set; }
        public decimal billamount { get; set; }
        public int memberscore { get; set; }

        /// <summary>
        /// Created together with order by FavouriteViewModel. There is one line per itemid.
        /// </summary>
        public List<oplacesorderdetail> orderdetail { get; set; }
    }

    public class oplacesorderdetail
    {
        public string itemid { get; set; }
        public string itemname { get; set; }
        public string itemrefcode { get; set; }
        public string itemimage { get; set; }
        public string unit { get; set; }
        public string unittext { get; set; }
        /// <summary>
        /// unitprice is the price before discount. subtotal is quantity times the discounted price
        /// rounded to 1 decimal.
        /// </summary>
        public float unitprice { get; set; }
        public int discountpercent { get; set; }
        public int quantity { get; set; }
        public float subtotal { get; set; }

        public bool isshowdiscount { get; set; }
        public bool isnormal { get; set; }

        /// <summary>
        /// These commands are only UI wiring, and JsonIgnore keeps them out of the posted order.
        /// </summary>
        [JsonIgnore]
        public Command increaseclicked { get; set; }
        [JsonIgnore]
        public Command decreaseclicked { get; set; }
    }
}
