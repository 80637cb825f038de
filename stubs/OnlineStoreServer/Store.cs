// Stand-in for the online store's server (the real one cannot be had): the store's data and rules, kept in memory.
namespace OnlineStoreServer;

public class Store
{
    // errorcode values: the app compares a refused registration's errorcode with its return_error03
    const string NoAccess = "01", Invalid = "02", Taken = "03";
    const string NonMember = "NONMEMBER";

    readonly StoreData d;
    readonly Dictionary<string, Member> sessions = new();   // accesscode -> member

    public Store(StoreData data)
    {
        d = data;
        foreach (var p in d.products)
        {
            p.catename = d.categories.Find(c => c.rid == p.catid)?.name;
            p.currencycode ??= "HKD";
        }
    }

    static Res Ok(object data, int count = 1) => new() { success = "true", errorcode = "00", message = "", totalrecord = count, data = data };
    static Res Ok<T>(List<T> list) => Ok(list, list.Count);
    static Res Fail(string code, string message) => new() { success = "false", errorcode = code, message = message };
    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm");
    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    static bool HasTag(ositeminfo p, string tag) => (p.itemtag ?? "").Split(',').Any(t => Same(t, tag));

    Member Auth<T>(Req<T> r) =>
        r.accesscode != null && sessions.TryGetValue(r.accesscode, out var m) && m.rid == r.userid ? m : null;

    osauth_data StartSession(Member m)
    {
        var code = Guid.NewGuid().ToString("N");
        sessions[code] = m;
        m.lastlogindate = Now();
        return new() { userid = m.rid, username = m.loginname, displayname = m.displayname, accesscode = code };
    }

    public Res GetToken() => Ok(Guid.NewGuid().ToString("N"));

    public Res GetContent(oscontent q) =>
        Ok(d.contents.Where(c => q?.contenttype == null || Same(c.contenttype, q.contenttype)).ToList());

    public Res GetCategories()
    {
        foreach (var c in d.categories)
            c.noofitem = d.products.Count(p => HasTag(p, c.name)).ToString();
        return Ok(d.categories.OrderBy(c => int.TryParse(c.displayorder, out var n) ? n : 0).ToList());
    }

    // by rid, by item tag, by a keyword in the name; what is not given does not filter
    public Res GetProducts(ositeminfo q) =>
        Ok(d.products.Where(p =>
                (string.IsNullOrEmpty(q?.rid) || p.rid == q.rid) &&
                (string.IsNullOrEmpty(q?.itemtag) || HasTag(p, q.itemtag)) &&
                (string.IsNullOrEmpty(q?.name) || p.name.Contains(q.name.Trim(), StringComparison.OrdinalIgnoreCase)))
            .ToList());

    public Res GetFavourites(Req<ositeminfo> r)
    {
        var m = Auth(r);
        if (m == null) return Fail(NoAccess, "accesscode");
        return Ok(m.favourites.Select(id => d.products.Find(p => p.rid == id)).Where(p => p != null).ToList());
    }

    public Res SetFavourite(Req<ositeminfo> r, string action)
    {
        var m = Auth(r);
        if (m == null) return Fail(NoAccess, "accesscode");
        var rid = r.data?.rid;
        if (!d.products.Exists(p => p.rid == rid)) return Fail(Invalid, "rid");
        if (Same(action, "ADD")) { if (!m.favourites.Contains(rid)) m.favourites.Add(rid); }
        else if (Same(action, "REM")) m.favourites.Remove(rid);
        else return Fail(Invalid, "action");
        return GetFavourites(r);
    }

    // by login name or phone, with the password
    public Res Login(osauth_data q)
    {
        var name = q?.username ?? q?.phone1;
        var m = d.members.Find(x => Same(x.loginname, name) || Same(x.contact1, name));
        if (m == null || string.IsNullOrEmpty(q.password) || m.password != q.password) return Fail(NoAccess, "login failed");
        return Ok(StartSession(m));
    }

    // the first field another member already holds, or null
    string TakenField(osclientinfo q, Member self)
    {
        var others = d.members.Where(x => x != self).ToList();
        if (!string.IsNullOrWhiteSpace(q.loginname) && self == null && others.Exists(x => Same(x.loginname, q.loginname))) return "loginname";
        if (!string.IsNullOrWhiteSpace(q.email) && others.Exists(x => Same(x.email, q.email))) return "email";
        if (!string.IsNullOrWhiteSpace(q.contact1) && others.Exists(x => Same(x.contact1, q.contact1))) return "contact1";
        return null;
    }

    public Res Register(osclientinfo q)
    {
        if (string.IsNullOrWhiteSpace(q?.loginname) || string.IsNullOrWhiteSpace(q.password)) return Fail(Invalid, "register failed");
        if (TakenField(q, null) is { } field) return Fail(Taken, field);
        var m = new Member
        {
            rid = $"M{d.members.Count + 1:0000}", loginname = q.loginname.Trim(), password = q.password,
            displayname = string.IsNullOrWhiteSpace(q.displayname) ? q.loginname.Trim() : q.displayname,
            corpname = q.corpname, email = q.email, contact1 = q.contact1, contact2 = q.contact2,
            address1 = q.address1, createdate = Now(),
        };
        d.members.Add(m);
        return Ok(StartSession(m));
    }

    public Res GetProfile(Req<osclientinfo> r) => Auth(r) is { } m ? Ok(m.Profile()) : Fail(NoAccess, "accesscode");

    // what is sent is changed; a new password needs its confirmation and more than 4 letters
    public Res SetProfile(Req<osclientinfo> r)
    {
        var m = Auth(r);
        if (m == null) return Fail(NoAccess, "accesscode");
        var q = r.data ?? new osclientinfo();
        if (TakenField(q, m) is { } field) return Fail(Taken, field);
        if (!string.IsNullOrEmpty(q.newpassword))
        {
            if (q.newpassword != q.confirmnewpassword || q.newpassword.Length <= 4) return Fail(Invalid, "newpassword");
            m.password = q.newpassword;
        }
        m.displayname = q.displayname ?? m.displayname;
        m.corpname = q.corpname ?? m.corpname;
        m.email = q.email ?? m.email;
        m.contact1 = q.contact1 ?? m.contact1;
        m.contact2 = q.contact2 ?? m.contact2;
        m.address1 = q.address1 ?? m.address1;
        m.address2 = q.address2 ?? m.address2;
        m.address3 = q.address3 ?? m.address3;
        m.address4 = q.address4 ?? m.address4;
        m.modifydate = Now();
        return Ok(m.Profile());
    }

    // prices the order from the catalogue; on confirm also keeps it and takes the points used from the member
    public Res PlaceOrder(Req<oplacesorder> r, bool confirm)
    {
        var q = r.data;
        Member m = null;
        if (!string.IsNullOrEmpty(r.userid) && r.userid != NonMember && (m = Auth(r)) == null) return Fail(NoAccess, "accesscode");
        if (q?.orderdetail == null) return Fail(Invalid, "orderdetail");

        var lines = new List<oplacesorderdetail>();
        foreach (var l in q.orderdetail.Where(l => l.quantity > 0))
        {
            var p = d.products.Find(x => x.rid == l.itemid);
            if (p == null) return Fail(Invalid, "itemid");
            var net = Math.Round(p.price * (100 - p.discountpercent) / 100m, 1);
            lines.Add(new()
            {
                itemid = p.rid, itemname = p.name, itemrefcode = p.refcode, itemimage = p.itemimage, unit = p.unit, unittext = p.unittext,
                unitprice = p.price, discountpercent = p.discountpercent, quantity = l.quantity, subtotal = net * l.quantity,
            });
        }
        if (lines.Count == 0) return Fail(Invalid, "orderdetail");
        if (confirm && (string.IsNullOrWhiteSpace(q.clientfirstname) || string.IsNullOrWhiteSpace(q.clientmobile) || string.IsNullOrWhiteSpace(q.address1)))
            return Fail(Invalid, "client");

        var o = new oplacesorder
        {
            clientid = m?.rid ?? NonMember, clientcorpname = q.clientcorpname, clientfirstname = q.clientfirstname,
            clientmobile = q.clientmobile, clientmobile1 = q.clientmobile1, clientemail = q.clientemail, address1 = q.address1,
            orderdetail = lines, totalamount = lines.Sum(l => l.subtotal), memberscore = m?.memberscore ?? 0,
        };
        o.deliverycharge = o.totalamount < d.deliverythreshold ? d.deliverycharge : 0;
        if (!string.IsNullOrWhiteSpace(q.couponcode))
        {
            var c = d.coupons.Find(x => Same(x.code, q.couponcode));
            if (c == null) o.couponcodemessage = "優惠碼無效";
            else
            {
                o.couponcode = c.code;
                o.discountamount = Math.Min(o.totalamount, c.amount > 0 ? c.amount : Math.Round(o.totalamount * c.percent / 100m, 1));
            }
        }
        o.couponamount = Math.Clamp(Math.Floor(q.couponamount), 0, Math.Floor(Math.Min(o.memberscore, o.totalamount - o.discountamount)));
        o.billamount = o.totalamount + o.deliverycharge - o.discountamount - o.couponamount;
        if (!confirm) return Ok(o);

        int seq = d.orders.Count == 0 ? 1001 : d.orders.Max(x => int.Parse(x.rid)) + 1;
        o.rid = seq.ToString();
        o.refnum = $"GC{DateTime.Now:yyyyMMdd}{seq}";
        o.createdate = Now();
        d.orders.Add(o);
        if (m != null) m.memberscore -= (int)o.couponamount;
        var res = Ok(o);
        res.message = o.refnum;
        return res;
    }

    public Res History(Req<osorder> r)
    {
        var m = Auth(r);
        if (m == null) return Fail(NoAccess, "accesscode");
        return Ok(d.orders.Where(o => o.clientid == m.rid).OrderByDescending(o => int.Parse(o.rid)).Select(o => new osorder
        {
            rid = o.rid, refnum = o.refnum, clientid = o.clientid, clientfirstname = o.clientfirstname, clientmobile = o.clientmobile,
            clientemail = o.clientemail, address1 = o.address1, totalamt = o.totalamount.ToString("0.00"), couponcode = o.couponcode,
            couponamt = o.discountamount.ToString("0.00"), billamt = o.billamount.ToString("0.00"),
            status = "NEW", displaystatus = "處理中", createdate = o.createdate,
        }).ToList());
    }

    public Res HistoryDetail(Req<osorder> r)
    {
        var m = Auth(r);
        if (m == null) return Fail(NoAccess, "accesscode");
        var o = d.orders.Find(x => x.rid == r.data?.rid && x.clientid == m.rid);
        if (o == null) return Fail(Invalid, "rid");
        return Ok(o.orderdetail.Select((l, i) => new osorderdetail
        {
            rid = $"{o.rid}-{i + 1}", orderid = o.rid, orderrefnum = o.refnum, itemid = l.itemid, itemname = l.itemname, refcode = l.itemrefcode,
            unit = l.unit, unittext = l.unittext, unitprice = l.unitprice, quantity = l.quantity, totalamt = l.subtotal, itemimage = l.itemimage,
        }).ToList());
    }
}
