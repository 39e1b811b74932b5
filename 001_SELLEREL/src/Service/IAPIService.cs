/*
 * Declares the app's asynchronous backend contract, and every member returns a Task for the caller
 * to await. Members that return typed models mostly take no argument. Members that take a model
 * object or a string dictionary mostly return a plain string, which the caller has to interpret.
 * The interface holds no state and sets no call order. Several members have identical signatures,
 * so only the name tells them apart.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using SELLEREL.model.common_method;

namespace SELLEREL.Service
{
    public interface IAPIService
    {
        /// <summary>
        /// Same signature as GetAsync in IAPIService_Provider, returning the shared ReturnMessage
        /// wrapper rather than a typed model.
        /// </summary>
        Task<ReturnMessage> GetAsync(string uri);
        Task<string> getAppStoreUrl(string _bundleIdentifier);
        /// <summary>
        /// Same parameterless signature and return type as get_landing_list below.
        /// </summary>
        Task<dynamic_homepage_api_cls.RootObject> getLandingData();
        /// <summary>
        /// Same return type as get_countries further down.
        /// </summary>
        Task<ObservableCollection<get_country_cls>> getAllCountry();
        Task<findaGift_cls.RootObject> get_FindAGift_list();
        Task<loose_tea_api.RootObject1> get_refine_list();
        Task<news_api_cls.RootObject> get_news_list();
        Task<findaTea_cls.RootObject> get_findATea_list();
        Task<Find_a_tea_varity.RootObject> get_teaVariety_list();
        Task<location_cls_api.RootObject> get_location_world();
        Task<dynamic_homepage_api_cls.RootObject> get_landing_list();
        /// <summary>
        /// Returns the same version_update_model type as checkVersionUpdate.
        /// </summary>
        Task<version_update_model> checkPopupSetting();
        Task<string> updateProfile(edit_personal_info obj);

        Task<string> edit_billing_address(edit_billing_cls obj);

        Task<string> change_password(change_pwd_cls obj);

        Task<string> contact_us(contact_us_post_api obj);

        Task<string> send_email(forget_pwd obj);

        Task<string> addAddress(add_address_cls obj);

        Task<get_pure_cart.RootObject> get_pure_cart_item();
        Task<string> edit_address(edit_address_cls obj);

        Task<string> set_time_slot(delivery_date_time_cls.post_set_date_time obj);


        Task<string> createuser(register_user_cls.RootObject obj);


        /// <summary>
        /// Takes its fields as string key-value pairs rather than a model class, unlike createuser
        /// above.
        /// </summary>
        Task<string> login(Dictionary<string, string> obj);

        Task<version_update_model> checkVersionUpdate();
        Task<my_belvevo_cls.RootObject> get_my_belvevo();
        Task<cart_and_order_get_final.RootObject> get_cart_item();

        Task<string> get_specific_order_history(Dictionary<string, string> order_id);
         Task<string> start_payment(Dictionary<string, string> obj);
        Task<string> set_remove_Shipping_method(Dictionary<string, string> obj);
        
        /// <summary>
        /// getRewards and getPromotion share one result type,
        /// rewards_payment_checkout_cls.RootObject.
        /// </summary>
        Task<rewards_payment_checkout_cls.RootObject> getRewards();
        Task<rewards_payment_checkout_cls.RootObject> getPromotion();
        Task<string> set_voucher_id(post_rewards_cls obj);


        Task<string> set_as_A_gift(post_is_a_gift_cls obj);

        Task<string> remove_as_A_gift(post_is_a_gift_cls obj);

        /// <summary>
        /// The quantity is passed as a separate string beside the dictionary rather than inside it.
        /// </summary>
        Task<string> add_to_cart_method(Dictionary<string, string> obj, string quantity);

        Task<string> add_to_fav_method(Dictionary<string, string> obj);

        Task<string> remove_fromo_fav_method(Dictionary<string, string> obj);

        /// <summary>
        /// Takes the whole RootObject, while Decrease_cart_method and increase_cart_method take a
        /// single NewItem.
        /// </summary>
        Task<string> increase_decrease_gram_cart_method(incease_decrease_gram_cart_api_cls.RootObject obj);

        Task<string> remove_personal_msg_api(personal_message_add_remove_cls obj);
        Task<string> add_personal_msg_api(personal_message_add_remove_cls obj);

        Task<string> Decrease_cart_method(incease_decrease_gram_cart_api_cls.NewItem obj);
        Task<string> increase_cart_method(incease_decrease_gram_cart_api_cls.NewItem obj);

        
        /// <summary>
        /// OrderLine resolves through the using static import of cart_and_order_get_final, so its
        /// nested types need no prefix here.
        /// </summary>
        Task<string> if_out_of_stock(List<OrderLine> lst);
        Task<string> inactive_product(string pr_id);
        Task<string> Del_Cart_Item(add_to_cart.delete_cart_obj obj);


        Task<string> Del(add_to_cart.news_post obj);
        Task<string> delete_address(delete_add_cls obj);

        Task<member_info.RootObject> get_members();

        Task<contact_us_get> get_contact_us_enquiry_types();

        Task<string> set_shipping_address(set_billing_method_cls s);
        /// <summary>
        /// Addresses come back as an ObservableCollection, whereas order history and favourites
        /// below come back as plain arrays.
        /// </summary>
        Task<ObservableCollection<get_addres.RootObject>> get_addesses();

        Task<my_order_history_cls.RootObject[]> get_order_history();


        Task<ObservableCollection<get_country_cls>> get_countries();
        /// <summary>
        /// The caller supplies the Json.NET IsoDateTimeConverter instead of the contract fixing
        /// one.
        /// </summary>
        Task<delivery_date_time_cls.RootObject> get_time_slot(IsoDateTimeConverter converter);
        Task<shipping_method_cls.RootObject> get_shipping_method();
         /// <summary>
         /// Takes the cart id as a bare string.
         /// </summary>
         Task<payment_order_cls.RootObject> get_token(string CART_ID);
        Task<string> set_Delivery_instruction(Dictionary<string, string> obj);
        Task<string> get_fav_pid_method();
        Task<favourite_get_api.RootObject[]> get_fav_list();
        Task<string> get_oos_inactive_list();

    }
}
