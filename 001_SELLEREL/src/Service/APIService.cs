/*
 * Wraps the app's backend HTTP endpoints behind typed async calls. Each public method appends a
 * relative path to the static `App.Api` base address, sends a GET or POST through the single
 * `IAPIService_Provider`, and turns the returned `ReturnMessage` into either a deserialized model
 * or a short status string. A null `ReturnMessage` is always read as failure. Status methods
 * reduce the response body to values such as "success", "error", "outofstock" or "inactive" by
 * looking for substrings in it. Cart-changing methods also keep the static `App.cart_total_number`
 * badge count in step. `App.Api` must be set before any call, and because paths are joined with no
 * separator, it needs a trailing '/'.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using static SELLEREL.model.api_cls.delivery_date_time_cls;
using static SELLEREL.model.api_cls.favourite_get_api;
using static SELLEREL.model.api_cls.my_order_history_cls;
using static SELLEREL.model.common_method.add_to_cart;
using Xamarin.Forms;

namespace SELLEREL.Service
{
    /// <summary>
    /// Stateless facade apart from the provider field: every method builds its own URL, awaits one
    /// or more provider calls, and interprets the body itself, so instances can be created freely
    /// and hold no per-request data between calls.
    /// </summary>
    public class APIService : IAPIService
    {
        /// <summary>
        /// Transport used by every method; it is created in the constructor and never replaced, so
        /// all calls from one APIService instance share the same provider object.
        /// </summary>
        private readonly IAPIService_Provider service;
        /// <summary>
        /// Constructs the concrete provider directly rather than receiving one, so a caller cannot
        /// swap transports through this class without changing this line.
        /// </summary>
        public APIService()
        {
            this.service = new APIService_Provider();
        }

        /// <summary>
        /// Pass-through for callers that need a raw GET on an arbitrary absolute URI; unlike the
        /// other methods it does not prefix `App.Api` and returns the provider's message unchanged.
        /// </summary>
        public async Task<ReturnMessage> GetAsync(string uri)
        {
            return await service.GetAsync(uri);
        }
        #region check appdetail in app store
        /// <summary>
        /// Looks up an app in the iTunes lookup service by bundle identifier and returns the first
        /// result's store page URL, or null when the response is missing or anything in the lookup
        /// throws.
        /// </summary>
        public async Task<String> getAppStoreUrl(String _bundleIdentifier)
        {
            try
            {
                // This URL is absolute and does not use `App.Api`, since the lookup goes to the
                // public store service rather than the app's own backend.
                String url = "http://itunes.apple.com/lookup?bundleId=" + _bundleIdentifier;
                ReturnMessage data = await service.GetAsync(url);
                if (data == null)
                {
                    return null;
                }
                else
                {
                    // Takes `results[0]` without checking the count, so an empty result list
                    // throws an index exception; the catch below turns that, and malformed JSON,
                    // into a null return.
                    return JsonConvert.DeserializeObject<appStoreObj>(data.ReturnData).results[0].trackViewUrl;
                }
            }
            #region Exception
            catch (Exception ex)
            {
                // Every exception, whether from transport, parsing or indexing, collapses to null,
                // so callers cannot tell "not listed" from "lookup failed".
                return null;
            }
            #endregion

        }
        #endregion
        /// <summary>
        /// Fetches the landing-page layout model; returns null when no response object came back,
        /// while a body that does not parse as the model throws from `DeserializeObject` to the
        /// caller, as there is no try here.
        /// </summary>
        public async Task<model.api_cls.dynamic_homepage_api_cls.RootObject> getLandingData()
        {
            string url = App.Api + "api/landing-page-api";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.dynamic_homepage_api_cls.RootObject>(data.ReturnData);
            }
        }
        /// <summary>
        /// Returns every country from the unfiltered country list, deserialized straight into an
        /// ObservableCollection so it can be bound to a picker or list without copying.
        /// </summary>
        public async Task<ObservableCollection<model.api_cls.get_country_cls>> getAllCountry()
        {
            string url = App.Api + "api/country/all";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<ObservableCollection<model.api_cls.get_country_cls>>(data.ReturnData);
            }
        }
        #region find a gift
        /// <summary>
        /// Loads the find-a-gift listing model; a null response gives null, and the body is not
        /// checked for "error" before parsing, so an error body either parses into a mostly empty
        /// model or throws.
        /// </summary>
        public async Task<model.api_cls.findaGift_cls.RootObject> get_FindAGift_list()
        {
            string url = App.Api + "api/jsonfindagiftlist";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.findaGift_cls.RootObject>(data.ReturnData);
            }
        }
        #endregion
        #region loose version tea
        /// <summary>
        /// Loads the refine/filter list for loose tea into `RootObject1`; same null-on-no-response
        /// rule as the other simple GET loaders.
        /// </summary>
        public async Task<model.api_cls.loose_tea_api.RootObject1> get_refine_list()
        {
            string url = App.Api + "api/jsonRefineList";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.loose_tea_api.RootObject1>(data.ReturnData);
            }
        }
        #endregion

        #region get news
        /// <summary>
        /// Loads the news list model; null when the provider returns no message, otherwise the body
        /// is deserialized as is.
        /// </summary>
        public async Task<model.api_cls.news_api_cls.RootObject> get_news_list()
        {
            string url = App.Api + "api/News";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.news_api_cls.RootObject>(data.ReturnData);
            }
        }
        #endregion

        #region find a tea
        /// <summary>
        /// Loads the find-a-tea listing; parse failures are not caught here and reach the caller.
        /// </summary>
        public async Task<model.api_cls.findaTea_cls.RootObject> get_findATea_list()
        {
            string url = App.Api + "api/jsonfindatea";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.findaTea_cls.RootObject>(data.ReturnData);
            }
        }
        #endregion

        #region tea varieties
        /// <summary>
        /// Loads the tea varieties listing model with the same no-response-means-null rule.
        /// </summary>
        public async Task<model.api_cls.Find_a_tea_varity.RootObject> get_teaVariety_list()
        {
            string url = App.Api + "api/jsonvaratiesoftea";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.Find_a_tea_varity.RootObject>(data.ReturnData);
            }
        }
        #endregion
        #region location 
        /// <summary>
        /// Loads the world location data model; no status check is made on the body before parsing.
        /// </summary>
        public async Task<model.api_cls.location_cls_api.RootObject> get_location_world()
        {
            string url = App.Api + "api/location/world";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.location_cls_api.RootObject>(data.ReturnData);
            }
        }
        #endregion

        #region dynamic home page api
        /// <summary>
        /// Hits the same landing-page endpoint and returns the same model type as `getLandingData`,
        /// so either method yields identical results for the same server state.
        /// </summary>
        public async Task<model.api_cls.dynamic_homepage_api_cls.RootObject> get_landing_list()
        {
            string url = App.Api + "api/landing-page-api";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.dynamic_homepage_api_cls.RootObject>(data.ReturnData);
            }
        }
        #endregion
        /// <summary>
        /// Fetches the popup/version settings; the endpoint chosen depends on which backend
        /// `App.Api` points at.
        /// </summary>
        public async Task<version_update_model> checkPopupSetting()
        {
            // Case-insensitive test on the base address: if it contains "uat" in any casing,
            // "api/setting" is used, otherwise "api/version", which is the same endpoint
            // `checkVersionUpdate` calls.
            string url = App.Api + (App.Api.ToLower().Contains("uat") ? "api/setting" : "api/version");
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<version_update_model>(data.ReturnData);
        }
        /// <summary>
        /// Posts the edited personal info and reduces the reply to "success" or "error"; the same
        /// three-step check is shared by the address, password, contact and forgot-password methods
        /// below.
        /// </summary>
        public async Task<string> updateProfile(edit_personal_info obj)
        {
            string url = App.Api + "api/members/UpdateProfile";
            ReturnMessage data = await service.PostAsync<string, edit_personal_info>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                // The lowercase "error" test runs first and is case-sensitive, so a body
                // containing both "error" and "SUCCESS" yields "error", while an uppercase "ERROR"
                // alone falls through to the next test.
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    // Only a body containing the exact uppercase "SUCCESS" counts as success; for
                    // example a body holding only "ERROR: invalid" skips the first test and ends
                    // here as "error".
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Posts an updated billing address; "success" only when the body contains "SUCCESS" and no
        /// lowercase "error".
        /// </summary>
        public async Task<string> edit_billing_address(edit_billing_cls obj)
        {
            string url = App.Api + "api/members/UpdateBillingAddress";
            ReturnMessage data = await service.PostAsync<string, edit_billing_cls>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Posts a password change; the server message is not passed on, so callers only see
        /// "success" or "error" and must show their own text.
        /// </summary>
        public async Task<string> change_password(change_pwd_cls obj)
        {
            string url = App.Api + "api/members/ChangePassword";
            ReturnMessage data = await service.PostAsync<string, change_pwd_cls>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Sends a contact-us enquiry using the same error-then-SUCCESS check as the profile
        /// update.
        /// </summary>
        public async Task<string> contact_us(contact_us_post_api obj)
        {
            string url = App.Api + "api/Content/ContactUs";
            ReturnMessage data = await service.PostAsync<string, contact_us_post_api>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Posts the forgot-password request; "success" means the body contained "SUCCESS", not
        /// that an email was confirmed delivered.
        /// </summary>
        public async Task<string> send_email(forget_pwd obj)
        {
            string url = App.Api + "api/members/ForgetPassword";
            ReturnMessage data = await service.PostAsync<string, forget_pwd>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Adds a member address; the same substring rule maps the body to "success" or "error".
        /// </summary>
        public async Task<String> addAddress(add_address_cls obj)
        {
            string url = App.Api + "api/members/address/add";
            ReturnMessage data = await service.PostAsync<string, add_address_cls>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Edits an existing member address with the same status reduction as `addAddress`.
        /// </summary>
        public async Task<string> edit_address(edit_address_cls obj)
        {
            string url = App.Api + "api/members/address/edit";
            ReturnMessage data = await service.PostAsync<string, edit_address_cls>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Saves the chosen delivery date and time slot; callers get "success" or "error" by the
        /// shared substring rule.
        /// </summary>
        public async Task<string> set_time_slot(post_set_date_time obj)
        {
            string url = App.Api + "/api/Shipping/SetDeliveryDateTimeSlot";
            ReturnMessage data = await service.PostAsync<string, post_set_date_time>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    if (data.ReturnData.Contains("SUCCESS"))
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Loads available delivery slots, parsing dates with the converter the caller supplies so
        /// the date format is decided outside this class.
        /// </summary>
        public async Task<model.api_cls.delivery_date_time_cls.RootObject> get_time_slot(Newtonsoft.Json.Converters.IsoDateTimeConverter converter)
        {
            string url = App.Api + "api/Shipping/DeliveryDateTimeSlot";
            ReturnMessage data = await service.GetAsync(url);
            #region check data
            // Null response or a body containing lowercase "error" gives null; otherwise the
            // converter is handed to Newtonsoft so date strings in the body are read with its
            // settings.
            return data == null ? null :
                     data.ReturnData.Contains("error") ? null :
                    JsonConvert.DeserializeObject<model.api_cls.delivery_date_time_cls.RootObject>(data.ReturnData, new JsonConverter[] { converter });
            #endregion
        }
        /// <summary>
        /// Registers a new member and returns the server's raw body, leaving interpretation of
        /// success or failure to the caller.
        /// </summary>
        public async Task<string> createuser(model.api_cls.register_user_cls.RootObject obj)
        {
            string url = App.Api + "api/members/CreateUser";
            ReturnMessage data = await service.PostAsync<string, model.api_cls.register_user_cls.RootObject>(url, obj);
            return data.ReturnData;
        }
        /// <summary>
        /// Posts login form fields to the token endpoint and returns the raw body, or "error" when
        /// no response object came back, so a caller must parse the body itself.
        /// </summary>
        public async Task<string> login(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/token";
            ReturnMessage data = await service.PostAsync(url, obj);
            if (data == null)
            {
                return "error";
            }
            return data.ReturnData;
        }
        /// <summary>
        /// Fetches the version model from the version endpoint regardless of which backend is
        /// configured, unlike `checkPopupSetting`.
        /// </summary>
        public async Task<version_update_model> checkVersionUpdate()
        {
            string url = App.Api + "api/version";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<version_update_model>(data.ReturnData);
            }
            #endregion
        }
        #region my_belvevo api
        /// <summary>
        /// Loads the member dashboard model; null when no response object is returned, otherwise
        /// the body is parsed without a status check.
        /// </summary>
        public async Task<model.api_cls.my_belvevo_cls.RootObject> get_my_belvevo()
        {
            string url = App.Api + "api/members/MyBELVEVO";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.my_belvevo_cls.RootObject>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region get Cart item
        /// <summary>
        /// Fetches the current cart as an order detail; returns null unless the body contains
        /// "SUCCESS".
        /// </summary>
        public async Task<model.api_cls.cart_and_order_get_final.RootObject> get_cart_item()
        {
            string url = App.Api + "api/members/order/Detail";
            // Posts with a null payload, so the server identifies the cart from the request
            // context rather than from an id in the body.
            ReturnMessage data = await service.PostAsync(url, null);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                // A body without the exact uppercase "SUCCESS" is treated as no cart and gives
                // null rather than a partly filled model.
                if (!data.ReturnData.Contains("SUCCESS"))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<model.api_cls.cart_and_order_get_final.RootObject>(data.ReturnData);
                }
            }
            #endregion
        }
        /// <summary>
        /// Reads the cart from the carts endpoint, which returns a different model from the
        /// order-detail cart above.
        /// </summary>
        public async Task<model.api_cls.get_pure_cart.RootObject> get_pure_cart_item()
        {
            string url = App.Api + "api/carts";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                // Unlike most methods here, this one checks `ReturnData` for null before parsing
                // and returns null in that case.
                if(data.ReturnData == null)
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<model.api_cls.get_pure_cart.RootObject>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region order history
        /// <summary>
        /// Posts an order id to the same detail endpoint as `get_cart_item` and returns the raw
        /// JSON body when it contains "SUCCESS", leaving deserialization to the caller, or "error"
        /// otherwise.
        /// </summary>
        public async Task<string> get_specific_order_history(Dictionary<string, string> order_id)
        {
            string url = App.Api + "api/members/order/Detail";
            ReturnMessage data = await service.PostAsync(url, order_id);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                // The whole body, not "success", is returned on success, so callers compare
                // against "error" and parse anything else.
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    return data.ReturnData;
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region start payment
        /// <summary>
        /// Starts a payment and returns the raw body on a "SUCCESS" reply so the caller can read
        /// payment fields from it; any other reply, or no response object, gives "error".
        /// </summary>
        public async Task<string> start_payment(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/Payment/StartPayment";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    return data.ReturnData;
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region Add or Remove shipping method
        /// <summary>
        /// Posts the shipping method choice, used both to set and to remove it depending on the
        /// dictionary contents; the reply is reduced to "success" or "error".
        /// </summary>
        public async Task<string> set_remove_Shipping_method(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/Shipping/SetShippingMethod";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion Add or Remove shipping method
        #region Rewards Payment
        /// <summary>
        /// Loads the voucher promotions model for the rewards section; null unless the body
        /// contains "SUCCESS".
        /// </summary>
        public async Task<model.api_cls.rewards_payment_checkout_cls.RootObject> getRewards()
        {
            // The query string is empty after the '?', so the request carries no parameters and
            // the server decides which promotions apply.
            string url = App.Api + "api/Voucher/Promotions?";
            ReturnMessage data = await service.GetAsync(url);
            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (!data.ReturnData.Contains("SUCCESS"))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<model.api_cls.rewards_payment_checkout_cls.RootObject>(data.ReturnData);
                }
            }
            #endregion
        }
        #endregion

        #region Payment promotion
        /// <summary>
        /// Calls the same promotions endpoint and returns the same type as `getRewards`, so both
        /// give the same data for the same server state.
        /// </summary>
        public async Task<model.api_cls.rewards_payment_checkout_cls.RootObject> getPromotion()
        {
            string url = App.Api + "api/Voucher/Promotions?";
            ReturnMessage data = await service.GetAsync(url);
            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (!data.ReturnData.Contains("SUCCESS"))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<model.api_cls.rewards_payment_checkout_cls.RootObject>(data.ReturnData);
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Applies a voucher to the order; on success the raw body is returned instead of "success"
        /// so the caller can read the updated totals or message from it.
        /// </summary>
        public async Task<string> set_voucher_id(post_rewards_cls obj)
        {
            string url = App.Api + "api/Voucher/ApplyVoucher";
            ReturnMessage data = await service.PostAsync<string, post_rewards_cls>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    // Callers must check for "error" rather than "success", because a successful
                    // call returns the full body.
                    return data.ReturnData;
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #region is a gift
        /// <summary>
        /// Marks an order line as a gift; only "success" or "error" is returned.
        /// </summary>
        public async Task<string> set_as_A_gift(post_is_a_gift_cls obj)
        {
            string url = App.Api + "api/Order/SetGiftOrderLine";
            ReturnMessage data = await service.PostAsync<string, post_is_a_gift_cls>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion

        #region remove is a gift
        /// <summary>
        /// Removes the gift flag from an order line using the same payload type as `set_as_A_gift`.
        /// </summary>
        public async Task<string> remove_as_A_gift(post_is_a_gift_cls obj)
        {
            string url = App.Api + "api/Order/RemoveGiftOrderLine";
            ReturnMessage data = await service.PostAsync<string, post_is_a_gift_cls>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion

        #region add the product to the cart
        /// <summary>
        /// Adds a product to the cart and, only on success, raises the local badge count by
        /// `quantity`, which is passed separately because the dictionary is sent to the server as
        /// is.
        /// </summary>
        public async Task<String> add_to_cart_method(Dictionary<string, string> obj, string quantity)
        {
            string url = App.Api + "api/carts/AddToCart";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    App.cart_total_number = App.cart_total_number + Convert.ToDouble(quantity);
                    return "success";
                }
                else
                {
                    // Exact, case-sensitive substrings pick out the two known failures;
                    // "outofstock" is tested before "inactive", and any other non-success body
                    // gives "error".
                    if (data.ReturnData.Contains("ERROR: Out of stock."))
                    {
                        return "outofstock";
                    }

                    if (data.ReturnData.Contains("ERROR: Inactive product."))
                    {
                        return "inactive";
                    }

                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region add to fav
        /// <summary>
        /// Adds a product to the wishlist; "success" only when the body contains "SUCCESS".
        /// </summary>
        public async Task<string> add_to_fav_method(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/members/wishlist/AddToWishList";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region remove from fav
        /// <summary>
        /// Removes a product from the wishlist with the same status reduction as the add call.
        /// </summary>
        public async Task<string> remove_fromo_fav_method(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/members/wishlist/RemoveFromWishList";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion

        #region increase or decrease gram change cart
        /// <summary>
        /// Switches a cart line to another variant, such as a different gram size; it maps replies
        /// like the add-to-cart call but leaves `App.cart_total_number` unchanged, since the line
        /// count stays the same.
        /// </summary>
        public async Task<string> increase_decrease_gram_cart_method(model.api_cls.incease_decrease_gram_cart_api_cls.RootObject obj)
        {
            string url = App.Api + "api/carts/ChangeVariant";
            ReturnMessage data = await service.PostAsync<string, model.api_cls.incease_decrease_gram_cart_api_cls.RootObject>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    if (data.ReturnData.Contains("ERROR: Out of stock."))
                    {
                        return "outofstock";
                    }

                    if (data.ReturnData.Contains("ERROR: Inactive product."))
                    {
                        return "inactive";
                    }

                    return "error";
                }
            }
            #endregion
        }
        #endregion

        #region remove personal message
        /// <summary>
        /// Posts to the same personal-message endpoint as `add_personal_msg_api`; whether the
        /// message is cleared or set depends on the payload, and the raw body is returned without a
        /// SUCCESS check.
        /// </summary>
        public async Task<string> remove_personal_msg_api(personal_message_add_remove_cls obj)
        {
            string url = App.Api + "api/Order/SetPersonalMessage";
            ReturnMessage data = await service.PostAsync<string, personal_message_add_remove_cls>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                return data.ReturnData;
            }
            #endregion
        }
        #endregion

        #region add personal message
        /// <summary>
        /// Sets a personal message on the order; the caller receives the raw body, or "error" only
        /// when no response object came back.
        /// </summary>
        public async Task<string> add_personal_msg_api(personal_message_add_remove_cls obj)
        {
            string url = App.Api + "api/Order/SetPersonalMessage";
            ReturnMessage data = await service.PostAsync<string, personal_message_add_remove_cls>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                return data.ReturnData;
            }
            #endregion
        }
        #endregion
        #region decrease cart method
        /// <summary>
        /// Lowers a cart line's quantity and, on success, subtracts `obj.Quantity` from the badge
        /// count; out-of-stock and inactive replies are mapped the same way as in add-to-cart.
        /// </summary>
        public async Task<string> Decrease_cart_method(model.api_cls.incease_decrease_gram_cart_api_cls.NewItem obj)
        {
            string url = App.Api + "api/carts/DecreaseCartItem";
            ReturnMessage data = await service.PostAsync<string, model.api_cls.incease_decrease_gram_cart_api_cls.NewItem>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    // For example a count of 5 with a quantity of 1 becomes 4; the count is left
                    // unchanged on any failure.
                    App.cart_total_number = App.cart_total_number - Convert.ToDouble(obj.Quantity);
                    return "success";
                }
                else
                {
                    if (data.ReturnData.Contains("ERROR: Out of stock."))
                    {
                        return "outofstock";
                    }

                    if (data.ReturnData.Contains("ERROR: Inactive product."))
                    {
                        return "inactive";
                    }
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region increase cart quantity
        /// <summary>
        /// Raises a cart line's quantity on the server and mirrors the change in the local badge
        /// count only after a "SUCCESS" reply.
        /// </summary>
        public async Task<String> increase_cart_method(model.api_cls.incease_decrease_gram_cart_api_cls.NewItem obj)
        {
            string url = App.Api + "api/carts/IncreaseCartItem";
            ReturnMessage data = await service.PostAsync<string, model.api_cls.incease_decrease_gram_cart_api_cls.NewItem>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {

                if (data.ReturnData.Contains("SUCCESS"))
                {
                    // Adds the requested quantity, so a count of 2 after increasing by 1 becomes
                    // 3.
                    App.cart_total_number = App.cart_total_number + Convert.ToDouble(obj.Quantity);
                    return "success";
                }
                else
                {
                    if (data.ReturnData.Contains("ERROR: Out of stock."))
                    {
                        return "outofstock";
                    }

                    if (data.ReturnData.Contains("ERROR: Inactive product."))
                    {
                        return "inactive";
                    }

                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region check whether it is out of stokc when u hit add to cart button
        /// <summary>
        /// Checks each order line's product one at a time and returns a comma-separated list of
        /// unavailable product names, an empty string if all are available or the list is empty, or
        /// "error".
        /// </summary>
        public async Task<string> if_out_of_stock(List<model.api_cls.cart_and_order_get_final.OrderLine> lst)
        {
            string result = string.Empty;
            // Requests run one after another because each is awaited inside the loop, so total
            // time grows with the number of lines.
            foreach (model.api_cls.cart_and_order_get_final.OrderLine item in lst)
            {
                string url = App.Api + "/api/jsonproductdetails?ProductID=" + item.ProductId;
                ReturnMessage data = await service.PostAsync(url, null);
                if (data != null)
                {
                    try
                    {
                        // If the body does not parse as product details, the catch below counts
                        // the product as unavailable rather than failing the whole check.
                        var product_info = JsonConvert.DeserializeObject<model.api_cls.favourite_get_api.product_info_details>(data.ReturnData);
                        try
                        {
                            // Adds the product name when the stock flag converts to true; for
                            // example lines A, B and C where only B is flagged and C's body fails
                            // to parse give "B, C".
                            if (Convert.ToBoolean(product_info.StockNotAvailable))
                            {
                                result = string.IsNullOrEmpty(result) ? item.ProductName : result + ", " + item.ProductName;
                            }
                        }
                        #region Exception
                        catch
                        {
                            // A flag that cannot be converted to a boolean overrides any names
                            // already collected with "error" and stops checking the remaining
                            // lines.
                            result = "error";
                            break;
                        }
                        #endregion
                    }
                    #region Exception
                    catch
                    {
                        // Names are joined with ", " and the first name is added without a leading
                        // separator.
                        result = string.IsNullOrEmpty(result) ? item.ProductName : result + ", " + item.ProductName;
                    }
                    #endregion
                }
                else
                {
                    // A missing response object also replaces the collected names with "error" and
                    // ends the loop, so callers only ever see names or "error", never both.
                    result = "error";
                    break;
                }
            }
            return result;
        }
        #endregion
        #region get this product got the stocknotavailable and inactive
        /// <summary>
        /// Asks the server for out-of-stock items in the cart and returns their names joined with
        /// ", ", or null when no response object came back or the cart has none.
        /// </summary>
        public async Task<string> get_oos_inactive_list()
        {
            string pd_list = string.Empty;
            string url = App.Api + "api/carts/CheckOOS";
            ReturnMessage data = await service.PostAsync(url, null);

            if (data == null)
            {
                return null;
            }
            else
            {
                // Parsing is not guarded, so a body that does not match the check model throws to
                // the caller.
                var result = JsonConvert.DeserializeObject<model.api_cls.check_oos.RootObject>(data.ReturnData);
                #region has oos in cart
                // When the flag is true, names are joined from the list, for example "Green" and
                // "Black" give "Green, Black"; a true flag with an empty list returns an empty
                // string, not null.
                if (result.hasOOSinCart)
                {
                    foreach (model.api_cls.check_oos.OOSList item in result.OOSList)
                    {
                        pd_list = string.IsNullOrEmpty(pd_list) ? item.Name : pd_list + ", " + item.Name;
                    }
                    return pd_list;
                }
                #region no oos in cart
                else
                {
                    return null;
                }
                #endregion
                #endregion
            }
        }
        #endregion
        #region check the inactive product
        /// <summary>
        /// Decides whether a product is still available by whether its details body parses:
        /// "success" if it does, "incative_product" if parsing throws, and "error" when no response
        /// object came back.
        /// </summary>
        public async Task<string> inactive_product(string pr_id)
        {
            string pd_list = string.Empty;
            string url = App.Api + "/api/jsonproductdetails?ProductID=" + pr_id;
            ReturnMessage data = await service.PostAsync(url, null);
            if (data != null)
            {
                try
                {
                    // The parsed value is not used; only whether deserialization succeeds matters
                    // here.
                    var product_info = JsonConvert.DeserializeObject<model.api_cls.favourite_get_api.product_info_details>(data.ReturnData);
                    return "success";
                }
                #region Exception
                catch
                {
                    // Callers must compare against this exact spelling, "incative_product".
                    return "incative_product";
                }
                #endregion
            }
            else
            {
                return "error";
            }
        }
        #endregion
        #region delete cart item
        /// <summary>
        /// Deletes a single order line; unlike `Del`, it does not adjust the local badge count.
        /// </summary>
        public async Task<string> Del_Cart_Item(delete_cart_obj obj)
        {
            string url = App.Api + "api/carts/DeleteOrderLine";
            ReturnMessage data = await service.PostAsync<string, delete_cart_obj>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region this is for deleting cart item
        /// <summary>
        /// Deletes a cart item through the cart endpoint and, on success, takes its quantity off
        /// the local badge count.
        /// </summary>
        public async Task<string> Del(news_post obj)
        {
            string url = App.Api + "api/carts/DeleteCartItem";
            ReturnMessage data = await service.PostAsync<string, news_post>(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {

                if (data.ReturnData.Contains("SUCCESS"))
                {
                    // The count is only lowered when it is not already zero, so a count of 4 with
                    // `Qty` "1" becomes 3, while a count of 0 stays 0.
                    if (App.cart_total_number != 0)
                    {
                        App.cart_total_number = App.cart_total_number - Convert.ToDouble(obj.Qty);
                    }
                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region delete address
        /// <summary>
        /// Deletes a member address and reduces the reply to "success" or "error".
        /// </summary>
        public async Task<string> delete_address(delete_add_cls obj)
        {
            string url = App.Api + "api/members/address/delete";
            ReturnMessage data = await service.PostAsync<string, delete_add_cls>(url, obj);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region get member info
        /// <summary>
        /// Loads the logged-in member's profile; null when no response object came back or the body
        /// contains lowercase "error".
        /// </summary>
        public async Task<model.api_cls.member_info.RootObject> get_members()
        {
            string url = App.Api + "api/members";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                // The lowercase "error" check guards the parse, so an uppercase-only error body
                // still goes to the deserializer.
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<model.api_cls.member_info.RootObject>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region get contact us enquiry types
        /// <summary>
        /// Loads the enquiry types for the contact form with the same null-on-error rule as
        /// `get_members`.
        /// </summary>
        public async Task<contact_us_get> get_contact_us_enquiry_types()
        {
            string url = App.Api + "api/content/contact-us-enquiry-types";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<contact_us_get>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region set the billing and shipping address of the order
        /// <summary>
        /// Flattens the billing and delivery fields of `s` into form keys the server expects and
        /// posts them to set both addresses on the order in one call.
        /// </summary>
        public async Task<String> set_shipping_address(set_billing_method_cls s)
        {
            #region dictionary set customer 
            // Each key is added once; `Dictionary.Add` would throw on a repeated key, so a new
            // field needs a name not already used here.
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("CustomerAddress", s.CustomerAddress);
            postData.Add("CustomerAddress2", s.CustomerAddress2);
            postData.Add("CustomerCity", s.CustomerCity);
            postData.Add("CustomerCompany", s.CustomerCompany);
            postData.Add("CustomerCountry", s.CustomerCountry);
            postData.Add("CustomerEmail", s.CustomerEmail);
            postData.Add("CustomerFax", s.CustomerFax);
            postData.Add("CustomerFirstName", s.CustomerFirstName);
            postData.Add("CustomerHouseNumber", s.CustomerHouseNumber);
            // Several model properties are sent under different server names: Initial goes as
            // "Initials", LastName as "Surname" and Mobile as "Cell", in both the customer and
            // delivery groups.
            postData.Add("CustomerInitials", s.CustomerInitial);
            postData.Add("CustomerSurname", s.CustomerLastName);
            postData.Add("CustomerCell", s.CustomerMobile);
            postData.Add("CustomerName", s.CustomerName);
            postData.Add("CustomerNumber", s.CustomerNumber);
            postData.Add("CustomerPhone", s.CustomerPhone);
            postData.Add("CustomerRegion", s.CustomerRegion);
            postData.Add("CustomerZip", s.CustomerZip);
            #endregion
            #region dictionary set delivery
            postData.Add("DeliveryAddress", s.DeliveryAddress);
            postData.Add("DeliveryAddress2", s.DeliveryAddress2);
            postData.Add("DeliveryCity", s.DeliveryCity);
            postData.Add("DeliveryCompany", s.DeliveryCompany);
            postData.Add("DeliveryCountry", s.DeliveryCountry);
            postData.Add("DeliveryEmail", s.DeliveryEmail);
            postData.Add("DeliveryFax", s.DeliveryFax);
            postData.Add("DeliveryFirstName", s.DeliveryFirstName);
            postData.Add("DeliveryHouseNumber", s.DeliveryHouseNumber);
            postData.Add("DeliveryInitials", s.DeliveryInitial);
            postData.Add("DeliverySurname", s.DeliveryLastName);
            postData.Add("DeliveryCell", s.DeliveryMobile);
            postData.Add("DeliveryName", s.DeliveryName);
            postData.Add("DeliveryPhone", s.DeliveryPhone);
            postData.Add("DeliveryRegion", s.DeliveryRegion);
            postData.Add("DeliveryZip", s.DeliveryZip);
            // The order id travels as "Id" with the address fields, so `s.Id` must identify the
            // order being updated.
            postData.Add("Id", s.Id);
            #endregion
            string url = App.Api + "api/Order/SetBillingShippingAddress";
            ReturnMessage data = await service.PostAsync(url, postData);
            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("SUCCESS"))
                {
                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }
        #endregion
        #region get address
        /// <summary>
        /// Loads the member's saved addresses into a bindable collection; null on no response
        /// object or a body containing lowercase "error".
        /// </summary>
        public async Task<ObservableCollection<model.api_cls.get_addres.RootObject>> get_addesses()
        {
            string url = App.Api + "api/members/address";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<ObservableCollection<model.api_cls.get_addres.RootObject>>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region order history
        /// <summary>
        /// Returns the member's past orders as an array parsed directly from the body, with the
        /// same null-on-error rule.
        /// </summary>
        public async Task<model.api_cls.my_order_history_cls.RootObject[]> get_order_history()
        {
            string url = App.Api + "api/members/order/history";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<model.api_cls.my_order_history_cls.RootObject[]>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region get country
        /// <summary>
        /// Loads countries for a single area, with the area id fixed as 1 in the query string, as
        /// opposed to `getAllCountry`, which has no filter.
        /// </summary>
        public async Task<ObservableCollection<get_country_cls>> get_countries()
        {
            string url = App.Api + "api/country/ByAreaId?areaId=1";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<ObservableCollection<get_country_cls>>(data.ReturnData);
            }
            #endregion
        }
        #endregion
        #region get shipping method
        /// <summary>
        /// Loads shipping methods for the delivery country; the country is not sent here, so it
        /// comes from what the server already holds for the current order.
        /// </summary>
        public async Task<model.api_cls.shipping_method_cls.RootObject> get_shipping_method()
        {
            string url = App.Api + "api/Shipping/ByDeliveryCountry";
            ReturnMessage data = await service.GetAsync(url);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<model.api_cls.shipping_method_cls.RootObject>(data.ReturnData);
            }
            #endregion
        }
        #endregion

        #region start checkout
        /// <summary>
        /// Starts checkout for the given cart by sending its id as "OrderId" and returns the
        /// payment order model, or null on no response object or a body containing lowercase
        /// "error".
        /// </summary>
        public async Task<model.api_cls.payment_order_cls.RootObject> get_token(string CART_ID)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // The parameter name and the key differ: the cart id is what the server reads as the
            // order id.
            postData.Add("OrderId", CART_ID);
            string url = App.Api + "api/Payment/StartCheckout";
            ReturnMessage data = await service.PostAsync(url, postData);

            #region check data
            if (data == null)
            {
                return null;
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<model.api_cls.payment_order_cls.RootObject>(data.ReturnData);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Saves delivery instructions from the supplied form fields; "success" only when the body
        /// contains "SUCCESS".
        /// </summary>
        public async Task<string> set_Delivery_instruction(Dictionary<string, string> obj)
        {
            string url = App.Api + "api/Order/SetDeliveryInstruction";
            ReturnMessage data = await service.PostAsync(url, obj);

            #region check data
            if (data == null)
            {
                return "error";
            }
            else
            {

                if (data.ReturnData.Contains("SUCCESS"))
                {

                    return "success";
                }
                else
                {
                    return "error";
                }
            }
            #endregion
        }

        #region get fav pid
        /// <summary>
        /// Returns the ids of all wishlisted products joined with "," (no space), "empty" for an
        /// empty wishlist, or "error".
        /// </summary>
        public async Task<String> get_fav_pid_method()
        {
            string rtn_pid = string.Empty;

            string url = App.Api + "api/members/wishlist";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return "error";
            }
            else
            {
                if (data.ReturnData.Contains("error"))
                {
                    return "error";
                }
                else
                {
                    // Any "[]" substring in the body gives "empty", including an empty list nested
                    // inside otherwise filled data.
                    if (data.ReturnData.Contains("[]"))
                    {
                        return "empty";
                    }

                    // Wishlist entries are groups, each holding a product list, so ids are
                    // collected across every group; for example groups with products 1, 2 and 3
                    // give "1,2,3".
                    var fav_list = JsonConvert.DeserializeObject<model.api_cls.favourite_get_api.RootObject[]>(data.ReturnData);
                    foreach (var item_c in fav_list)
                    {
                        foreach (model.api_cls.favourite_get_api.Product item in item_c.Products)
                        {
                            // An empty accumulator means this is the first id, so it is taken
                            // without a leading comma.
                            if (rtn_pid.Equals(""))
                            {
                                rtn_pid = item.ProductId;
                            }
                            else
                            {
                                rtn_pid = rtn_pid + "," + item.ProductId;
                            }
                        }
                    }
                    return rtn_pid;
                }
            }
        }
        #endregion

        #region FAV LIST API
        /// <summary>
        /// Returns the full wishlist groups for display; only a missing response object gives null.
        /// </summary>
        public async Task<model.api_cls.favourite_get_api.RootObject[]> get_fav_list()
        {
            string url = App.Api + "api/members/wishlist";
            ReturnMessage data = await service.GetAsync(url);
            if (data == null)
            {
                return null;
            }
            // No "error" or "[]" check is made here, so an empty wishlist parses to an empty array
            // and an error body is handed to the deserializer.
            return JsonConvert.DeserializeObject<model.api_cls.favourite_get_api.RootObject[]>(data.ReturnData);
        }
        #endregion FAV LIST API
    }
}
