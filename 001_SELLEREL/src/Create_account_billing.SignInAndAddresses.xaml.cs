/*
 * Signs the user in with the email and password held on the page, stores the returned token in the
 * local SQLite login row, and posts up to three delivery addresses read from the page's form
 * fields. add_address1 posts the first address and, only when that succeeds, chains to
 * add_address2 and then add_address3 for the second and third blocks that are visible. Each
 * address method takes its country codes from dt_country by matching the chosen country name.
 * Results are passed back as the strings "success" or "error".
 */
using SELLEREL.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using Newtonsoft.Json;
using System.Net.Http;
using static SELLEREL.model.api_cls.get_country_cls;

namespace SELLEREL
{
    public partial class Create_account_billing : ContentPage
    {
        /// <summary>
        /// Sends a password-grant request; returns "error" on failure, otherwise saves the token
        /// and returns "success".
        /// </summary>
        public async Task<string> loginasyn()
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("username", p_email);
            parameters.Add("password", p_pwd);
            parameters.Add("grant_type", "password");

            var response = await service.login(parameters);

            // The whole reply is searched, so "error" anywhere in it counts as a failure and
            // nothing is parsed or stored.
            if (response.Contains("error")) { return "error"; }

            var res = JsonConvert.DeserializeObject<login_token_api.RootObject>(response);
            string add_hr = "";
            string add_min = "";
            string add_sec = "";
            // Hour, minute and second are padded to two digits, e.g. hour 9 gives "09", while the
            // day is not padded, so day 5 stays "5".
            if ((DateTime.Now.Hour.ToString()).Count() == 1) { add_hr = "0" + DateTime.Now.Hour; } else { add_hr = DateTime.Now.Hour.ToString(); }
            if ((DateTime.Now.Minute.ToString()).Count() == 1) { add_min = "0" + DateTime.Now.Minute; } else { add_min = DateTime.Now.Minute.ToString(); }
            if ((DateTime.Now.Second.ToString()).Count() == 1) { add_sec = "0" + DateTime.Now.Second; } else { add_sec = DateTime.Now.Second.ToString(); }

            var _id = App._sqLiteConnection;
            // The token is stored with a "bearer " prefix, and the password is stored as
            // App.hash_password's result, not as typed.
            SQLite_AppSample.Login_sql logincls = new SQLite_AppSample.Login_sql
            {
                ID = 1,
                access_token = "bearer " + res.access_token,
                created_date = DateTime.Now.Day + "-" + App.getMonthName(DateTime.Now.Month.ToString()) + "-" + DateTime.Now.Year + " " + add_hr + ":" + add_min + ":" + add_sec,
                expires_in = res.expires_in,
                password = App.hash_password(p_pwd),
                refresh_token = res.refresh_token,
                token_type = res.token_type,
                user_name = p_email
            };

            // Update writes over the existing row with key 1; it does not insert a row when none
            // exists.
            _id.Update(logincls);
            return "success";
        }
        /// <summary>
        /// Posts the first address, then the second and third only if their blocks are visible and
        /// each earlier post succeeded; any failed step returns "error".
        /// </summary>
        public async Task<string> add_address1()
        {
            var postdata = new add_address_cls();
            postdata.AddressName = "Delivery 1";
            postdata.UserTitle = b1_type_lbl.Text.Trim();
            postdata.UserFirstName = b1_fname.Text.Trim();
            postdata.UserLastName = b1_lname.Text.Trim();
            // The nickname is sent as a single space, not empty.
            postdata.UserNickName = " ";
            postdata.Country = b1_Countrylbl.Text.Trim();
            postdata.Zip = b1_postal_code.Text.Trim();
            postdata.Address1 = b1_addr_line1.Text.Trim();
            postdata.Address2 = b1_addr_line2.Text.Trim();
            postdata.State = b1_state.Text.Trim();
            postdata.City = b1_city.Text.Trim();
            // The lookup compares the untrimmed label text exactly; a country name absent from
            // dt_country makes FirstOrDefault return null and this line throw.
            postdata.CountryCode2 = (dt_country.Where(x => x.CountryName == b1_Countrylbl.Text).ToList()).FirstOrDefault().CountryCode2;
            postdata.CountryCode = (dt_country.Where(x => x.CountryName == b1_Countrylbl.Text).ToList()).FirstOrDefault().CountryPrefix;
            postdata.Mobile = b1_contact_no.Text.Trim();

            var response = await service.addAddress(postdata);
            if (response.Contains("error")) { return "error"; }

            // A reply containing neither "error" nor "success" falls through to the final "error".
            if (response.Contains("success"))
            {
                if (bill_2.IsVisible == true)
                {
                    var check = await add_address2();
                    // add_address2 returns the raw server reply, so here the whole reply must
                    // equal "success", unlike the Contains test used for the first address.
                    if (check == "success")
                    {
                        if (bill_3.IsVisible == true)
                        {
                            var check3 = await add_address3();
                            if (check3 == "success")
                            {
                                return "success";
                            }
                            else { return "error"; }
                        }
                        else { return "success"; }
                    }
                    else { return "error"; }
                }
                else { return "success"; }
            }
            return "error";
        }
        /// <summary>
        /// Builds the second address from the b2 fields and returns the server reply unchanged,
        /// leaving the caller to judge it.
        /// </summary>
        public async Task<string> add_address2()
        {
            var postdata = new add_address_cls();
            postdata.AddressName = "Delivery 2";
            postdata.UserTitle = b2_type_lbl.Text.Trim();
            postdata.UserFirstName = b2_fname.Text.Trim();
            postdata.UserLastName = b2_lname.Text.Trim();
            postdata.UserNickName = " ";
            postdata.Country = b2_Countrylbl.Text.Trim();
            postdata.Zip = b2_postal_code.Text.Trim();
            postdata.Address1 = b2_addr_line1.Text.Trim();
            postdata.Address2 = b2_addr_line2.Text.Trim();
            postdata.State = b2_state.Text.Trim();
            postdata.City = b2_city.Text.Trim();
            postdata.CountryCode2 = (dt_country.Where(x => x.CountryName == b2_Countrylbl.Text).ToList()).FirstOrDefault().CountryCode2;
            postdata.CountryCode = (dt_country.Where(x => x.CountryName == b2_Countrylbl.Text).ToList()).FirstOrDefault().CountryPrefix;
            postdata.Mobile = b2_contact_no.Text.Trim();

            var response = await service.addAddress(postdata);
            return response;
        }
        /// <summary>
        /// Same as add_address2 but for the b3 fields and the name "Delivery 3".
        /// </summary>
        public async Task<string> add_address3()
        {
            var postdata = new add_address_cls();
            postdata.AddressName = "Delivery 3";
            postdata.UserTitle = b3_type_lbl.Text.Trim();
            postdata.UserFirstName = b3_fname.Text.Trim();
            postdata.UserLastName = b3_lname.Text.Trim();
            postdata.UserNickName = " ";
            postdata.Country = b3_Countrylbl.Text.Trim();
            postdata.Zip = b3_postal_code.Text.Trim();
            postdata.Address1 = b3_addr_line1.Text.Trim();
            postdata.Address2 = b3_addr_line2.Text.Trim();
            postdata.State = b3_state.Text.Trim();
            postdata.City = b3_city.Text.Trim();
            postdata.CountryCode2 = (dt_country.Where(x => x.CountryName == b3_Countrylbl.Text).ToList()).FirstOrDefault().CountryCode2;
            postdata.CountryCode = (dt_country.Where(x => x.CountryName == b3_Countrylbl.Text).ToList()).FirstOrDefault().CountryPrefix;
            postdata.Mobile = b3_contact_no.Text.Trim();

            var response = await service.addAddress(postdata);
            return response;
        }
    }
}
