/*
 * Supplies an access token for requests, refreshing it when the stored one has expired. token_ref
 * reads login row 1 from the app's SQLite connection and compares the time since created_date with
 * expires_in seconds. If the token is still within its lifetime, the stored access_token is
 * returned. Otherwise a refresh_token grant is posted to api/token; on success row 1 is
 * overwritten with the new "bearer "-prefixed token, a new creation time and the new refresh
 * token. Any exception, or a reply containing "error", yields the string "error".
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.SQLite_AppSample;

namespace SELLEREL.model.common_method
{
    public class refresh_token
    {
        public string token_ref()
        {
            try
            {
                login_token_api.RootObject login_obj = new login_token_api.RootObject();
                
                // Row 1 is the only login row read or written here.
                Login_sql ls = App._sqLiteConnection.Get<Login_sql>(1);
                // Hour, minute and second are padded to two digits, so 9 becomes "09" and the
                // rebuilt time has the same shape as the created_date written below.
                string t_hour = "", t_min = "", t_sec = "";

                if (System.DateTime.Now.Hour.ToString().Count() == 1)
                {
                    t_hour = "0" + System.DateTime.Now.Hour.ToString();
                }
                else
                {
                    t_hour = System.DateTime.Now.Hour.ToString();
                }

                if (System.DateTime.Now.Minute.ToString().Count() == 1)
                {
                    t_min = "0" + System.DateTime.Now.Minute.ToString();
                }
                else
                {
                    t_min = System.DateTime.Now.Minute.ToString();
                }

                if (System.DateTime.Now.Second.ToString().Count() == 1)
                {
                    t_sec = "0" + System.DateTime.Now.Second.ToString();
                }
                else
                {
                    t_sec = System.DateTime.Now.Second.ToString();
                }

                // Builds "now" as day-month-year plus hh:mm:ss, with the month from
                // App.getMonthName, and parses it back. Both sides of the subtraction therefore
                // pass through the same string format.
                var s2 = System.Convert.ToDateTime(System.DateTime.Now.Day.ToString() + "-" + App.getMonthName(System.DateTime.Now.Month.ToString()) + "-" + System.DateTime.Now.Year.ToString() + " " + t_hour + ":" + t_min + ":" + t_sec);

                var s1 = System.Convert.ToDateTime(ls.created_date);
                TimeSpan diff = s2 - s1;

                // expires_in is taken as seconds; for example, 3600 keeps the stored token in use
                // for one hour after created_date.
                TimeSpan time = TimeSpan.FromSeconds(ls.expires_in);

                // A refresh happens only when the token is strictly older than its lifetime; at
                // exactly the limit the stored token is still returned.
                if (diff > time)
                {
                    //make new token and update it
                    var dict = new Dictionary<string, string>();
                    string url = App.Api + "api/token";
                    dict.Add("refresh_token", ls.refresh_token);

                    dict.Add("grant_type", "refresh_token");
                    string change_token = "";
                    using (var httpClient = new HttpClient())
                    {
                        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        // Blocks on .Result, so the calling thread waits for the token endpoint;
                        // only the body text is examined, not the status code.
                        change_token = httpClient.PostAsync(url, new FormUrlEncodedContent(dict)).Result.Content.ReadAsStringAsync().Result;

                        // Any body containing "error" ends the refresh and leaves the stored row
                        // unchanged.
                        if (change_token.Contains("error"))
                        {
                            return "error";
                        }
                        else
                        {
                            login_obj = Newtonsoft.Json.JsonConvert.DeserializeObject<login_token_api.RootObject>(change_token);

                            // Keeps the stored user name and password, replaces the tokens and
                            // stamps created_date with the time just computed, so the next call
                            // measures age from this refresh.
                            App._sqLiteConnection.Update(new Login_sql
                            {
                                ID = 1,
                                access_token = ("bearer " + login_obj.access_token),
                                created_date = System.DateTime.Now.Day.ToString() + "-" + App.getMonthName(System.DateTime.Now.Month.ToString()) + "-" + System.DateTime.Now.Year.ToString() + " " + t_hour + ":" + t_min + ":" + t_sec,
                                expires_in = login_obj.expires_in,
                                password = ls.password,
                                refresh_token = login_obj.refresh_token,
                                token_type = login_obj.token_type,
                                user_name = ls.user_name
                            });

                            // Returns the same "bearer "-prefixed form that is stored, matching
                            // what the unexpired branch returns from access_token.
                            return ("bearer " + login_obj.access_token);

                        }
                    }
                    
                }
                else
                {
                    return ls.access_token;
                }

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
