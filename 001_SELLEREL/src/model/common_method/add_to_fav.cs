/*
 * Builds favourite add and remove requests as string dictionaries and passes them to an
 * IAPIService instance. Each method returns the service's string reply, or "error" after reporting
 * an exception in the background.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.Service;

namespace SELLEREL.model.common_method
{
    public class add_to_fav
    {
        public IAPIService service = new APIService();
        public async Task<string> add_to_fav_method(string productid, string pro_langid, string qty)
        {
            try
            {
                Dictionary<string, string> ditAry = new Dictionary<string, string>();
                ditAry.Add("ProductId", productid);
                ditAry.Add("ProductLanguageId", pro_langid);

                // The qty argument fills one of two keys. An empty string is sent as Quantity; any
                // other value, including null, is sent as ProductVariantId. For example, "V12"
                // gives ProductVariantId=V12 and no Quantity key.
                if (qty == "")
                {
                    ditAry.Add("Quantity", qty);
                }
                else
                {
                    ditAry.Add("ProductVariantId", qty);
                }
                return await service.add_to_fav_method(ditAry);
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
        /// Removal needs only the product ID and the product language ID.
        /// </summary>
        public async Task<string> remove_fromo_fav_method(string productid, string pro_langid)
        {
            try
            {

                Dictionary<string, string> ditAry = new Dictionary<string, string>();
                ditAry.Add("ProductId", productid);
                ditAry.Add("ProductLanguageId", pro_langid);
                return await service.remove_fromo_fav_method(ditAry);

            }
            catch (Exception e)
            {
                var t = Task.Run(() => {
                    AnalyticsService.Report(e);
                });

                return "error";
            }
        }
    }
}
