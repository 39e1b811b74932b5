using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity;
using Xamarin.Forms;
using System.ComponentModel;

namespace SELLEREL.model
{
    /// <summary>
    /// Same notify-on-change pattern as Find_a_tea_sub_category_list, with qty in place of grms.
    /// </summary>
    public class Haute_list : INotifyPropertyChanged
    {
        /// <summary>
        /// qty raises no notification when it changes.
        /// </summary>
        public string qty { get; set; }
        /// <summary>
        /// Public backing property for bg_color; writing _bg_color directly bypasses
        /// PropertyChanged.
        /// </summary>
        public string _bg_color { get; set; }
        public string bg_color
        {
            get { return _bg_color; }
            set
            {
                // Notifies only when the new value differs, so repeated identical assignments are
                // silent.
                if (this._bg_color != value)
                {
                    this._bg_color = value;
                    this.OnPropertyChanged("bg_color");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Plain holders for a sort label and a text-and-image refine row, with no change notification.
    /// </summary>
    public class sort_list_haute
    {
        public string sort_by { get; set; }
    }
    public class refine_list1_haute
    {
        public string txt { get; set; }
        public ImageSource imgsrc { get; set; }
    }
}
