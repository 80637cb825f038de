/*
 * Data models for orders, order lines, item categories, items, client profiles and key/value
 * settings, used as payloads by the request and result classes. Most fields are strings, including
 * dates, flags such as isactive, and the amounts in osorder. Item prices and order-line amounts
 * use float, and counts such as quantity use int. ositeminfo_twocolumnlist is the only class here
 * with Xamarin.Forms Command properties: it packs two items side by side for display.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    /// <summary>
    /// Order header. orderdetail nests its lines. totalamt, discountpercent, billamt and couponamt
    /// are strings, so any arithmetic on them needs parsing first.
    /// </summary>
    public class osorder
    {
        
        public string usercode { get; set; }
        public string rid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }
        public string clientid { get; set; }
        public string clientfirstname { get; set; }
        public string clientlastname { get; set; }
        public string clientemail { get; set; }
        public string clientmobile { get; set; }
        public string refnum { get; set; }
        public string workflowstatus { get; set; }
        public string status { get; set; }
        public string totalamt{ get; set; }
        public string discountpercent { get; set; }
        public string billamt { get; set; }
        public string couponamt { get; set; }
        public string couponcode { get; set; }
        public string paidcode { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string orderremark { get; set; }
        public string internalremark { get; set; }
        public string orderfrom { get; set; }
        public string ismember { get; set; }
        public string isoutdated { get; set; }
        public string isactive { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }
        public List<osorderdetail> orderdetail { get; set; }
        public String reporturl { get; set; }
        public String displaystatus { get; set; }
        public string workgroup { get; set; }

    }

    /// <summary>
    /// One order line. unitprice and totalamt are float and quantity is int, unlike the string
    /// amounts on osorder.
    /// </summary>
    public class osorderdetail
    {

        public string usercode { get; set; }
        public string rid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }
        public string clientid { get; set; }
        public string orderid { get; set; }
        public string orderrefnum { get; set; }
        public string itemid { get; set; }
        public string itemname { get; set; }
        public string unittext { get; set; }
        public string unit { get; set; }
        public float unitprice { get; set; }
        public int quantity { get; set; }
        public float totalamt { get; set; }
        public string remark { get; set; }
        public string status { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }
        public string itemimage { get; set; }
        public string refcode { get; set; }
        public string brand { get; set; }
    }

    /// <summary>
    /// Category record. displayorder and noofitem are strings, so sorting or comparing by them
    /// works on text, where "10" orders before "9".
    /// </summary>
    public class ositemcat
    {
        public string usercode { get; set; }
        public string rid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string categoryimage { get; set; }
        public string displayorder { get; set; }
        public string noofitem { get; set; }
        public string istag { get; set; }
        public string isactive { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }

    }

    /// <summary>
    /// Item record. price is float and discountpercent is int, while displayprice is a separate
    /// string, so changing price does not update displayprice.
    /// </summary>
    public class ositeminfo
    {
        public string usercode { get; set; }
        public string rid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }

        public string catid { get; set; }
        public string catename { get; set; }

        public string refcode { get; set; }        
        public string name { get; set; }
        public string itemtag { get; set; }

        public string currencycode { get; set; }
        public float price { get; set; }
        public int discountpercent { get; set; }
        public string displayprice { get; set; }

        public bool isshowdiscount { get; set; }
        public int quantity { get; set; }
        public int reorderqty { get; set; }
        public string unit { get; set; }
        public string unittext { get; set; }
        public string itemdetail { get; set; }
        public string itemspec { get; set; }
        public string itemimage { get; set; }
        public string brand { get; set; }
        public string displayorder { get; set; }
        public string isactive { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }

        /// <summary>
        /// Defaults to true, so an item stays marked normal unless incoming data or a caller sets
        /// it false.
        /// </summary>
        public bool isnormal { get; set; } = true;

    }

    /// <summary>
    /// One row holding two items. Unsuffixed fields describe the left item, and the same names
    /// ending in 1 describe the right item. Each side has its own detail, basket and fav Commands,
    /// its own isdisplay flag and displayIndex, and its own isnormal defaulting to true. A field
    /// added to one side needs its suffixed twin so that both columns stay alike.
    /// </summary>
    public class ositeminfo_twocolumnlist
    {
       
        
        //Left Column
        public string rid { get; set; }
        public string catid { get; set; }
        public string catename { get; set; }

        public string refcode { get; set; }
        public string name { get; set; }
        public string currencycode { get; set; }
        public float price { get; set; }
        public string displayprice { get; set; }

        public Int32 discountpercent { get; set; }

        public string unittext { get; set; }
        public string unit { get; set; }
        public string itemdetail { get; set; }
        public string itemimage { get; set; }
        public string favimage { get; set; }
        public string brand { get; set; }

        public bool isdisplay { get; set; }
        public int displayIndex { get; set; }

        public bool isshowdiscount { get; set; }
        public bool isnormal { get; set; } = true;

        public Command detailclicked { get; set; }
        public Command basketclicked { get; set; }
        public Command favclicked { get; set; }

        //Right Column
        public string rid1 { get; set; }
        public string catid1 { get; set; }
        public string catename1 { get; set; }

        public string refcode1 { get; set; }
        public string name1 { get; set; }
        public string currencycode1 { get; set; }
        public float price1 { get; set; }
        public string displayprice1 { get; set; }
        public Int32 discountpercent1 { get; set; }
        public string unittext1 { get; set; }
        public string unit1 { get; set; }
        public string itemdetail1 { get; set; }
        public string itemimage1 { get; set; }
        public string favimage1 { get; set; }
        public string brand1 { get; set; }

        public Command detailclicked1 { get; set; }
        public Command basketclicked1 { get; set; }
        public Command favclicked1 { get; set; }

        public bool isdisplay1 { get; set; }
        public int displayIndex1 { get; set; }

        public bool isshowdiscount1 { get; set; }
        public bool isnormal1 { get; set; } = true;
    }

    /// <summary>
    /// Client profile. newpassword and confirmnewpassword sit beside password in the same record,
    /// and memberscore is the only non-string field.
    /// </summary>
    public class osclientinfo
    {
        public string usercode { get; set; }
        public string rid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }
        public string loginname { get; set; }
        public string password { get; set; }
        public string displayname { get; set; }
        public string email { get; set; }
        public string contact1 { get; set; }
        public string contact2 { get; set; }
        public string region { get; set; }
        public string corpname { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string address3 { get; set; }
        public string address4 { get; set; }
        public string agegroup { get; set; }
        public string refbycode { get; set; }
        public string isactive { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }
        public string lastlogindate { get; set; }
        public string newpassword { get; set; }
        public string confirmnewpassword { get; set; }
        public int memberscore { get; set; }
    }

    /// <summary>
    /// Generic key/value record with two value slots, keyvalue and keyvalue1; every field is a
    /// string.
    /// </summary>
    public class osgeneral
    {
        public string keyid { get; set; }
        public string ccode { get; set; }
        public string shopcode { get; set; }
        public string keycode { get; set; }
        public string keycategory { get; set; }
        public string keyname { get; set; }
        public string keyvalue { get; set; }
        public string keyvalue1 { get; set; }
        public string isactive { get; set; }
        public string usercode { get; set; }
        public string keynameexist { get; set; }

    }
}
