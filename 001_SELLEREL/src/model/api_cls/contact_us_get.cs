/*
 * Supplies the choices for a contact form as lists of enquiry types and titles. Each entry is a
 * Name with a lowercase value, and both lists stay null until set.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class EnquiryType
    {
        public string value { get; set; }
        public string Name { get; set; }
    }

    public class Title
    {
        public string value { get; set; }
        public string Name { get; set; }
    }

    public class contact_us_get
    {
        public List<EnquiryType> EnquiryType { get; set; }
        public List<Title> Title { get; set; }
    }
}
