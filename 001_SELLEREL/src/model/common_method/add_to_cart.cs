/*
 * Turns cart actions into request objects and hands them to an IAPIService instance, whose calls
 * return strings. Most methods only fill a dictionary or a small object and pass it on.
 * increase_decrease_QTY_cart_method is different: it posts to the ChangeQuantity endpoint itself,
 * using its own HttpClient and a token from refresh_token, and maps the reply text to a status
 * word. Several methods catch any exception, report it on a background task through
 * AnalyticsService and return "error". Every incease_decrease_gram_cart_api_cls item built here
 * uses the fixed language "LANG2".
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELLEREL.model.api_cls;
using SELLEREL.Service;

namespace SELLEREL.model.common_method
{
    public class add_to_cart
    {
        /// <summary>
        /// A new APIService is created per instance; every call except the ChangeQuantity post goes
        /// through it.
        /// </summary>
        public IAPIService service = new APIService();
        public async Task<string> add_to_cart_method(string pid, string vid, string p_langid, string qty)
        {
            Dictionary<string, string> ditAry = new Dictionary<string, string>();
            string url = App.Api + "api/carts/AddToCart";
            ditAry.Add("ProductId", pid);
            ditAry.Add("VariantId", vid);
            ditAry.Add("LanguageId", p_langid);
            ditAry.Add("Quantity", qty);
            // qty travels twice: inside the dictionary and again as a separate argument.
            return await service.add_to_cart_method(ditAry, qty);
        }
        public async Task<string> increase_decrease_gram_cart_method(string productid, string old_variantid, string orderlineid, string new_variantid)
        {
            // Changing the weight variant sends the current line as InCartItem and the target
            // variant as NewItem. Both use quantity 1 and the same order line ID.
            incease_decrease_gram_cart_api_cls.RootObject rootObject = new incease_decrease_gram_cart_api_cls.RootObject();
            incease_decrease_gram_cart_api_cls.InCartItem inCartItem = new incease_decrease_gram_cart_api_cls.InCartItem();


            inCartItem.LanguageId = "LANG2";
            inCartItem.ProductId = productid;
            inCartItem.VariantId = old_variantid;
            inCartItem.OrderlineID = orderlineid;
            inCartItem.Quantity = 1;

            incease_decrease_gram_cart_api_cls.NewItem newItem = new incease_decrease_gram_cart_api_cls.NewItem();
            newItem.LanguageId = "LANG2";
            newItem.ProductId = productid;
            newItem.VariantId = new_variantid;
            newItem.OrderlineID = orderlineid;
            newItem.Quantity = 1;

            rootObject.InCartItem = inCartItem;
            rootObject.NewItem = newItem;

            return await service.increase_decrease_gram_cart_method(rootObject);
        }
        /// <summary>
        /// Returns "success", "outofstock", "inactive" or "error" by searching the raw reply text.
        /// The checks run in that order, so a reply containing "SUCCESS" counts as success even if
        /// it also contains an error phrase.
        /// </summary>
        public async Task<string> increase_decrease_QTY_cart_method(string pid, int qty)
        {
            try
            {
                incease_decrease_gram_cart_api_cls.NewItem newItem = new incease_decrease_gram_cart_api_cls.NewItem();
                newItem.LanguageId = "LANG2";
                newItem.ProductId = pid;
                newItem.VariantId = "";
                newItem.Quantity = qty;


                string curl_resp_str = null;
                var changeQuantityEndpoint = new Uri(App.Api + "api/carts/ChangeQuantity");
                string jsonData = JsonConvert.SerializeObject(newItem);
                var httpClient = new HttpClient();
                refresh_token rft = new refresh_token();
                httpClient.DefaultRequestHeaders.Add("Authorization", rft.token_ref());
                var date = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var changeQuantity = await httpClient.PostAsync(changeQuantityEndpoint, date);
                // The body is read whatever the status code; only the text matching below decides
                // the result.
                curl_resp_str = await changeQuantity.Content.ReadAsStringAsync();

                if (curl_resp_str.Contains("SUCCESS"))
                {
                    // Keeps the app-wide cart count in step by adding qty as a double; for
                    // example, qty -1 on a count of 3 leaves 2.
                    App.cart_total_number += Convert.ToDouble(qty);

                    return "success";
                }

                if (curl_resp_str.Contains("ERROR: Out of stock."))
                {
                    return "outofstock";
                }

                if (curl_resp_str.Contains("ERROR: Inactive product."))
                {
                    return "inactive";
                }

                return "error";
            }
            catch (Exception e)
            {
                // Reporting is fire-and-forget, so the caller gets "error" without waiting for
                // analytics.
                var t = Task.Run(() => {
                    AnalyticsService.Report(e);
                });

                return "error";
            }
        }
        /// <summary>
        /// Wraps pid and qty in a NewItem with an empty variant and LANG2 and lets the service
        /// perform the increase; any exception becomes "error".
        /// </summary>
        public async Task<string> increase_cart_method(string pid, string vid, string p_langid, int qty)
        {
            try
            {
                incease_decrease_gram_cart_api_cls.NewItem newItem = new incease_decrease_gram_cart_api_cls.NewItem();
                newItem.LanguageId = "LANG2";
                newItem.ProductId = pid;
                newItem.VariantId = "";
                newItem.Quantity = qty;
                return await service.increase_cart_method(newItem);

            }
            catch (Exception e)
            {
                var t = Task.Run(() => {
                    AnalyticsService.Report(e);
                });

                return "error";
            }
        }
        /// <summary>
        /// Same shape as increase_cart_method, but routed to the service's decrease call.
        /// </summary>
        public async Task<string> Decrease_cart_method(string pid, string vid, string p_langid, int qty)
        {
            try
            {
                incease_decrease_gram_cart_api_cls.NewItem newItem = new incease_decrease_gram_cart_api_cls.NewItem();
                newItem.LanguageId = "LANG2";
                newItem.ProductId = pid;
                newItem.VariantId = "";
                newItem.Quantity = qty;

                return await service.Decrease_cart_method(newItem);

            }
            catch (Exception e)
            {
                var t = Task.Run(() => {
                    AnalyticsService.Report(e);
                });

                return "error";
            }
        }
        /// <summary>
        /// Removes a cart line identified by its order line ID alone.
        /// </summary>
        public async Task<string> Del_Cart_Item(string orderid, string qty)
        {
            delete_cart_obj dco = new delete_cart_obj();
            dco.OrderlineID = orderid;

            return await service.Del_Cart_Item(dco);
        }
        /// <summary>
        /// Sends product, variant and quantity, all as strings, in a news_post body.
        /// </summary>
        public async Task<string> Del(string product_id, string v_id, string qty)
        {
            news_post rootObject = new news_post();
            rootObject.ProductId = product_id;
            rootObject.VariantId = v_id;
            rootObject.Qty = qty;
            return await service.Del(rootObject);
        }
        /// <summary>
        /// Request body that names a cart line only by its order line ID.
        /// </summary>
        public class delete_cart_obj
        {
            public string OrderlineID { get; set; }
        }
        /// <summary>
        /// Product, variant and quantity as strings for the Del request.
        /// </summary>
        public class news_post
        {
            public string ProductId { get; set; }
            public string VariantId { get; set; }
            public string Qty { get; set; }
        }

    }
}
