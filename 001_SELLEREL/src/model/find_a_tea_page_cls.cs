/*
 * Item models for list views. Find_a_tea_sub_category_list notifies bindings when bg_color
 * changes, while sort_list and refine_list1 are plain holders for a sort label and a
 * text-and-image row.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using System.ComponentModel;
using SELLEREL.model.common_method;
using SELLEREL.model.api_cls;

namespace SELLEREL.model
{
    public class Find_a_tea_sub_category_list : INotifyPropertyChanged
    {
        /// <summary>
        /// grms has no change notification, so later edits do not update a bound view by
        /// themselves.
        /// </summary>
        public string grms { get; set; }
        /// <summary>
        /// Public backing property for bg_color; assigning _bg_color directly skips the
        /// notification.
        /// </summary>
        public string _bg_color { get; set; }
        public string bg_color
        {
            get { return _bg_color; }
            set
            {
                // PropertyChanged fires only on a real change, so assigning the same colour twice
                // notifies nothing.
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
    public class sort_list
    {
        public string sort_by { get; set; }
    }
    public class refine_list1 {
        public string txt { get; set; }
        public ImageSource imgsrc { get; set; }
    }
}
