/*
 * Carries a person's title, names, date of birth, country, nationality code and nickname, with
 * ContactPreferences as code and value pairs and Phones as type, country code and number.
 */
using System;
using System.Collections.Generic;


namespace SELLEREL.model.api_cls
{
    public class edit_personal_info
    {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// DOB is a string, so no date format or validity is checked here.
        /// </summary>
        public string DOB { get; set; }
        public string Country { get; set; }
        public string NationalityCode { get; set; }
        public string NickName { get; set; }
        public List<ContactPreferences> ContactPreferences { get; set; }
        public List<Phones> Phones { get; set; }
    }

    public class ContactPreferences
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }

    public class Phones
    {
        public string Type { get; set; }
        public string CountryCode { get; set; }
        public string Number { get; set; }
    }
}
