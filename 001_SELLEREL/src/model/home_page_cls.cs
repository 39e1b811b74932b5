/*
 * Plain data holders for page lists: several single-text row classes, image rows with a visibility
 * flag or a height, and version_update_model. None of these classes raise change notifications, so
 * edits made after binding do not refresh a view on their own.
 */
using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace SELLEREL.model
{
    public class home_page_list
    {
        public string txt { get; set; }
        public bool is_visible { get; set; }
        public ImageSource imgsrc { get; set; }
    }
    public class home_page_list_imag
    {
        public ImageSource imgsrc { get; set; }
        public string txt { get; set; }
        /// <summary>
        /// hei is a plain double; nothing here sets a default or limits its range.
        /// </summary>
        public double hei { get; set; }
    }
    public class location_list
    {
        public string txt { get; set; }
    }
    public class type_list_cls
    {
        public string txt { get; set; }
    }
    public class order_sum_list
    {
        public string txt { get; set; }
    }
    public class shipping_details_list
    {
        public string txt { get; set; }
    }
    /// <summary>
    /// Groups maintenance and update-notice flags and messages with per-platform version numbers
    /// and store links. Every field is independent; nothing here relates VersionNo to the iOS or
    /// Android numbers.
    /// </summary>
    public class version_update_model
    {
        public bool MaintenanceFlag { get; set; }
        public string MaintenaceMessage { get; set; }
        public bool updateNoticFlag { get; set; }
        public string NoticeMessage { get; set; }
        public string VersionNo { get; set; }
        public string IOS_Version_Number { get; set; }

        public string Android_VersionNo { get; set; }
        public bool Show_Custom_Message { get; set; }
        public string Custom_Message { get; set; }
        public string Appstore_url { get; set; }
        public string Playstore_url { get; set; }
    }
}
