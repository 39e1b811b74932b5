/*
 * Holds a membership profile reply: RootObject pairs a ResponseStatus with a MyBELVEVO record
 * carrying the member's name, balance, percentages, tier, colours, texts and a list of YourReward
 * entries.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class my_belvevo_cls
    {
        public class ResponseStatus
        {
            /// <summary>
            /// A caller should check ResponseStatus before reading MyBELVEVO, which may be absent.
            /// </summary>
            public string Code { get; set; }
            public string Message { get; set; }
        }
        public class YourReward
        {
            public string Reward { get; set; }
            /// <summary>
            /// ExpiryDate is text, so ordering or comparing dates needs parsing first.
            /// </summary>
            public string ExpiryDate { get; set; }
            public string all_txt { get; set; }
        }

        public class MyBELVEVO
        {
            public string Image { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Currency { get; set; }
            public string Balance { get; set; }
            /// <summary>
            /// UsedPercent and RemainPercent are strings, and nothing here keeps them summing to
            /// 100, so each must be parsed and checked on its own.
            /// </summary>
            public string UsedPercent { get; set; }
            public string RemainPercent { get; set; }
            public List<YourReward> YourRewards { get; set; }
            public string MyBELVEVOLogo { get; set; }
            public string Descritpions { get; set; }
            public string Text1 { get; set; }
            public string Text2 { get; set; }
            public string Name { get; set; }
            public string MembershipNumber { get; set; }
            public string MembershipType { get; set; }
            public string MembershipTier { get; set; }
            /// <summary>
            /// memberColor1 and memberColor2 are held as text, so any use as a Xamarin.Forms Color
            /// needs conversion.
            /// </summary>
            public string memberColor1 { get; set; }
            public string memberColor2 { get; set; }
            public string AdditionalPrivileges { get; set; }
            public string Benefits { get; set; }
        }

        public class RootObject
        {
            public ResponseStatus ResponseStatus { get; set; }
            public MyBELVEVO MyBELVEVO { get; set; }
        }
    }
}
