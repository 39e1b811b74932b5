namespace SELLEREL.model.api_cls
{
    /// <summary>
    /// Reply of api/token for the password and refresh_token grants.
    /// </summary>
    public class login_token_api
    {
        public class RootObject
        {
            public string access_token { get; set; }
            public string token_type { get; set; }
            public int expires_in { get; set; }
            public string refresh_token { get; set; }
        }
    }
}
