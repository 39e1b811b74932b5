/*
 * Carries the same six country strings as get_country_cls in country_data, listed under
 * RootObject.data; the two classes are distinct types, so converting between them needs a
 * member-by-member copy.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class get_country_new_cls
    {
        public class country_data
        {
            public string AreaID { get; set; }
            public string CountryCode { get; set; }
            public string CountryCode2 { get; set; }
            public string CountryID { get; set; }
            public string CountryName { get; set; }
            public string CountryPrefix { get; set; }
        }

        public class RootObject
        {
            public List<country_data> data { get; set; }
        }


    }
 }
