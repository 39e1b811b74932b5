/*
 * Holds one country as six strings: its ids, two country codes, its name and its prefix. Ids that
 * look numeric stay text.
 */
namespace SELLEREL.model.api_cls
{
    public class get_country_cls
    {
        public string AreaID { get; set; }
        public string CountryCode { get; set; }
        public string CountryCode2 { get; set; }
        public string CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryPrefix { get; set; }




    }
}
