/*
 * Maps one SQLite table row that holds a login's token response fields together with the user
 * name, password and creation date.
 */
using SQLite;

namespace SELLEREL.SQLite_AppSample
{
    public class Login_sql
    {
        /// <summary>
        /// SQLite assigns the ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string user_name { get; set; }
        public string password { get; set; }
        public string created_date { get; set; }
    }
}
