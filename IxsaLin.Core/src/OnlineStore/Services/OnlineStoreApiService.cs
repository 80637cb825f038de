using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IxsaLin.Core
{
    public class OnlineStoreApiService
    {
        public static OnlineStoreApiService Instance { get; } = new OnlineStoreApiService();

        /// <summary>
        /// One shared HttpClient serves every call, so connections are reused instead of opened per
        /// request.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// token is sent in every request. userid and usertoken, sent as accesscode, go only with
        /// member calls, so these must be set before those calls are made.
        /// </summary>
        public string token { get; set; }
        public string userid { get; set; }
        public string username { get; set; }
        public string usertoken { get; set; }
        public osclientinfo userprofile { get; set; }

        // errorcode of a registration refused because a field (named in message) is already taken
        public string return_error03 { get; } = "03";

        public Task<osgeneral_result> GetToken()
        {
            return Post<osgeneral_result>("GetToken", new osgeneral_request { token = token });
        }

        public Task<oscontent_result> GetContent(oscontent data)
        {
            return Post<oscontent_result>("GetContent", new oscontent_request { token = token, data = data });
        }

        public Task<ositemcategory_result> GetProductCategoryList(ositemcat data)
        {
            return Post<ositemcategory_result>("GetProductCategoryList",
                new ositemcategory_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<ositem_result> GetProducts(ositeminfo data)
        {
            return Post<ositem_result>("GetProducts",
                new ositem_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<ositem_result> GetProductsList(ositeminfo data)
        {
            return Post<ositem_result>("GetProductsList",
                new ositem_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<ositem_result> GetFavouriteProductsList(ositeminfo data)
        {
            return Post<ositem_result>("GetFavouriteProductsList",
                new ositem_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        // action: "ADD" or "REM"
        public Task<ositem_result> SetFavourite(ositeminfo data, string action)
        {
            // The action becomes a path segment, as in "SetFavourite/ADD".
            return Post<ositem_result>("SetFavourite/" + action,
                new ositem_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<osauth_result> GetUserLogin(osauth_data data)
        {
            return Post<osauth_result>("GetUserLogin", new osauth_request { token = token, data = data });
        }

        public Task<osuserregister_result> SetUserRegister(osclientinfo data)
        {
            return Post<osuserregister_result>("SetUserRegister", new osuserregister_request { token = token, data = data });
        }

        public Task<osuserprofile_result> GetUserProfile()
        {
            return Post<osuserprofile_result>("GetUserProfile",
                new osuserprofile_request { token = token, userid = userid, accesscode = usertoken });
        }

        public Task<osuserprofile_result> SetUserProfile(osclientinfo data)
        {
            return Post<osuserprofile_result>("SetUserProfile",
                new osuserprofile_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<osorder_result> SetPlaceOrder(oplacesorder data)
        {
            return Post<osorder_result>("SetPlaceOrder",
                new osorder_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<osorder_result> SetConfirmOrder(oplacesorder data)
        {
            return Post<osorder_result>("SetConfirmOrder",
                new osorder_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        public Task<osorderhistory_result> GetSalesHistory()
        {
            return Post<osorderhistory_result>("GetSalesHistory",
                new osorderhistory_request { token = token, userid = userid, accesscode = usertoken });
        }

        public Task<osorderhistorydetail_result> GetSalesHistoryDetail(osorder data)
        {
            // The history request type is reused, this time carrying data.
            return Post<osorderhistorydetail_result>("GetSalesHistoryDetail",
                new osorderhistory_request { token = token, userid = userid, accesscode = usertoken, data = data });
        }

        // POST the request as JSON to {serverbase}api/{method}; the answer, or null when the call fails
        async Task<T> Post<T>(string method, object request) where T : class
        {
            // Every exception, including timeouts and malformed JSON, ends up as null, so callers
            // must null-check every result.
            try
            {
                var body = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                // serverbase is joined by plain concatenation, so it must end with "/". For
                // example, serverbase + "api/" + "GetContent".
                using (var response = await client.PostAsync(StringResources.serverbase + "api/" + method, body))
                {
                    // Any status outside 2xx gives null without reading the body, the same as a
                    // network failure.
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    // A body of literal JSON null also gives null.
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
