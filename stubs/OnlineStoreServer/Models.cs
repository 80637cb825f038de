// Stand-in for the online store's server (the real one cannot be had): the JSON shapes it reads and answers, named as on the wire.
namespace OnlineStoreServer;

public class Req<T>
{
    public string userid { get; set; }
    public string accesscode { get; set; }
    public string token { get; set; }
    public T data { get; set; }
}

public class Res
{
    public string success { get; set; }
    public string errorcode { get; set; }
    public string message { get; set; }
    public int totalrecord { get; set; }
    public object data { get; set; }
}

public class oscontent
{
    public string rid { get; set; }
    public string contenttype { get; set; }
    public string contenttitle { get; set; }
    public string contentbody { get; set; }
    public string contentvalue { get; set; }
    public string contentimage { get; set; }
}

public class ositemcat
{
    public string rid { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string categoryimage { get; set; }
    public string displayorder { get; set; }
    public string noofitem { get; set; }
}

public class ositeminfo
{
    public string rid { get; set; }
    public string catid { get; set; }
    public string catename { get; set; }
    public string refcode { get; set; }
    public string name { get; set; }
    public string itemtag { get; set; }
    public string currencycode { get; set; }
    public decimal price { get; set; }
    public int discountpercent { get; set; }
    public string unit { get; set; }
    public string unittext { get; set; }
    public string itemdetail { get; set; }
    public string itemspec { get; set; }
    public string itemimage { get; set; }
    public string brand { get; set; }
    public string displayorder { get; set; }
}

public class osauth_data
{
    public string userid { get; set; }
    public string username { get; set; }
    public string password { get; set; }
    public string phone1 { get; set; }
    public string accesscode { get; set; }
    public string displayname { get; set; }
}

public class osclientinfo
{
    public string rid { get; set; }
    public string loginname { get; set; }
    public string password { get; set; }
    public string displayname { get; set; }
    public string email { get; set; }
    public string contact1 { get; set; }
    public string contact2 { get; set; }
    public string corpname { get; set; }
    public string address1 { get; set; }
    public string address2 { get; set; }
    public string address3 { get; set; }
    public string address4 { get; set; }
    public string createdate { get; set; }
    public string modifydate { get; set; }
    public string lastlogindate { get; set; }
    public string newpassword { get; set; }
    public string confirmnewpassword { get; set; }
    public int memberscore { get; set; }
}

// a member as kept in the store: the profile plus the favourite product ids
public class Member : osclientinfo
{
    public List<string> favourites { get; set; } = new();

    public osclientinfo Profile()
    {
        var p = (Member)MemberwiseClone();
        p.password = null;
        p.favourites = null;
        return p;
    }
}

// the order as the app sends it to place / confirm, and as it is answered (couponamount = member points used)
public class oplacesorder
{
    public string rid { get; set; }
    public string refnum { get; set; }
    public string createdate { get; set; }
    public string clientid { get; set; }
    public string clientcorpname { get; set; }
    public string clientfirstname { get; set; }
    public string clientmobile { get; set; }
    public string clientmobile1 { get; set; }
    public string clientemail { get; set; }
    public string address1 { get; set; }
    public string couponcode { get; set; }
    public string couponcodemessage { get; set; }
    public decimal couponamount { get; set; }
    public decimal discountamount { get; set; }
    public decimal deliverycharge { get; set; }
    public decimal totalamount { get; set; }
    public decimal billamount { get; set; }
    public decimal memberscore { get; set; }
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
    public decimal unitprice { get; set; }
    public int discountpercent { get; set; }
    public int quantity { get; set; }
    public decimal subtotal { get; set; }
}

// an order in the purchase records
public class osorder
{
    public string rid { get; set; }
    public string refnum { get; set; }
    public string clientid { get; set; }
    public string clientfirstname { get; set; }
    public string clientmobile { get; set; }
    public string clientemail { get; set; }
    public string address1 { get; set; }
    public string totalamt { get; set; }
    public string couponcode { get; set; }
    public string couponamt { get; set; }
    public string billamt { get; set; }
    public string status { get; set; }
    public string displaystatus { get; set; }
    public string createdate { get; set; }
}

public class osorderdetail
{
    public string rid { get; set; }
    public string orderid { get; set; }
    public string orderrefnum { get; set; }
    public string itemid { get; set; }
    public string itemname { get; set; }
    public string refcode { get; set; }
    public string unit { get; set; }
    public string unittext { get; set; }
    public decimal unitprice { get; set; }
    public int quantity { get; set; }
    public decimal totalamt { get; set; }
    public string itemimage { get; set; }
}

public class Coupon
{
    public string code { get; set; }
    public decimal amount { get; set; }
    public decimal percent { get; set; }
}

// the data file
public class StoreData
{
    public decimal deliverythreshold { get; set; }
    public decimal deliverycharge { get; set; }
    public List<ositemcat> categories { get; set; } = new();
    public List<ositeminfo> products { get; set; } = new();
    public List<oscontent> contents { get; set; } = new();
    public List<Coupon> coupons { get; set; } = new();
    public List<Member> members { get; set; } = new();
    public List<oplacesorder> orders { get; set; } = new();
}
