/*
 * Request and result shapes for the online store calls. Most requests repeat one envelope of
 * appname, ccode, clientid, appkey, token, sign, version, userid and accesscode, followed by a
 * data payload of a model type. Most results repeat success, errorcode, message and totalrecord,
 * followed by data holding one record or a List of them. success is a string rather than a bool,
 * so checks on it compare text.
 */
using System.Collections.Generic;

namespace IxsaLin.Core
{
    /// <summary>
    /// A lighter envelope with no version, userid or accesscode. Its data is a plain string, so any
    /// structure inside it is left to the caller.
    /// </summary>
    public class osgeneral_request
    {
        public string  appname { get; set;}
        public string ccode   { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }
        public string sign { get; set; }

        public string data { get; set; }

    }

    /// <summary>
    /// The result paired with osgeneral_request: data stays a string and there is no totalrecord.
    /// </summary>
    public class osgeneral_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// userid, accesscode and token each appear both on the envelope and inside the osauth_data
    /// payload. They are separate properties, so setting one copy leaves the other unchanged.
    /// </summary>
    public class osauth_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }

        public string sign { get; set; }
        public string version { get; set; }

        public string userid { get; set; }
        public string accesscode { get; set; }

        public osauth_data data { get; set; } 
              
    }

    /// <summary>
    /// Shared by the auth request payload and by both osauth_result and osuserregister_result, so a
    /// field added here appears in all three.
    /// </summary>
    public class osauth_data
    {
        public string userid { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string phone1 { get; set; }
        public string phone2 { get; set; }
        public string fbid { get; set; }

        public string token { get; set; }
        public string accesscode { get; set; }
        public string displayname { get; set;}
    }

    public class osauth_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public osauth_data data { get; set; }
        

    }

    /// <summary>
    /// Sends a full osclientinfo, but osuserregister_result returns an osauth_data rather than the
    /// client record.
    /// </summary>
    public class osuserregister_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }
        public string sign { get; set; }
        public string version { get; set; }

        public string userid { get; set; }
        public string accesscode { get; set; }
        public osclientinfo data{ get; set; }

    }

    public class osuserregister_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public osauth_data data { get; set; }
    }

    /// <summary>
    /// Unlike registration, the profile result returns the same osclientinfo type that the request
    /// sends.
    /// </summary>
    public class osuserprofile_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }
        public string sign { get; set; }
        public string version { get; set; }

        public string userid { get; set; }
        public string accesscode { get; set; }
        public osclientinfo data { get; set; }
    }

    public class osuserprofile_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public osclientinfo data { get; set; }
    }    

    /// <summary>
    /// Sends one ositemcat and gets a List of them back; groupedproductcategory collects the same
    /// type.
    /// </summary>
    public class ositemcategory_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }
        public string sign { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }

        public ositemcat data { get; set; }
    }

    public class ositemcategory_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public List<ositemcat> data { get; set; }
    }

    /// <summary>
    /// Follows the category pattern: one ositeminfo goes out and a List of ositeminfo comes back.
    /// </summary>
    public class ositem_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string token { get; set; }
        public string sign { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }

        public ositeminfo data { get; set; }
    }

    public class ositem_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public List<ositeminfo> data { get; set; }
    }

    /// <summary>
    /// The payload is a single osorder, while osorderhistory_result returns a List of osorder.
    /// </summary>
    public class osorderhistory_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; } 
        public string sign { get; set; }
        public string token { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }

        public osorder data { get; set; }
    }

    public class osorderhistory_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public List<osorder> data { get; set; }
    }

    /// <summary>
    /// No request type in this file pairs with this result; it returns order lines as
    /// osorderdetail.
    /// </summary>
    public class osorderhistorydetail_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public List<osorderdetail> data { get; set; }
    }

    /// <summary>
    /// oplacesorder is both the payload here and the single data record in osorder_result.
    /// </summary>
    public class osorder_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string sign { get; set; }
        public string token { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }

        public oplacesorder data { get; set; }
    }

    /// <summary>
    /// totalamt is decimal here, while osorder keeps totalamt as a string and osorderdetail as a
    /// float, so values moving between these types need converting.
    /// </summary>
    public class osorder_data
    {
        public string refnum { get; set; }
        public decimal totalamt { get; set; }
        public string deliveryaddress { get; set; }
        public string remark { get; set; }
    }

    public class osorder_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }

        public oplacesorder data { get; set; }
    }

    /// <summary>
    /// Sends one osgeneral key/value record and gets a List of them back.
    /// </summary>
    public class oscommondata_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string sign { get; set; }
        public string token { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }

        public osgeneral data { get; set; }
    }

    public class oscommondata_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
        public List<osgeneral> data { get; set; }
    }  

    /// <summary>
    /// Neither side has a data payload: the request is only the envelope, and the result holds only
    /// status fields and totalrecord.
    /// </summary>
    public class osnews_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string sign { get; set; }
        public string token { get; set; }
        public string version { get; set; }
        public string userid { get; set; }
        public string accesscode { get; set; }
    }

    public class osnews_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        public int totalrecord { get; set; }
    }
}
