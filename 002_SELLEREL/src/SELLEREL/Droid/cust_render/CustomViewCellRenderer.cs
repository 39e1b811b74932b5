/*
 * Gives list cells a custom selected background. GetCellCore stores the native cell view and its
 * original background, then resets the selection flag. Each later IsSelected change flips that
 * flag and either paints the cell's SelectedItemBackgroundColor or restores the saved background.
 */
using System.ComponentModel;

using Xamarin.Forms.Platform.Android;
using SELLEREL.CustomRender;
using Android.Content;
using Xamarin.Forms;

using Android.Graphics.Drawables;
using Android.Views;
using SELLEREL.Droid.cust_render;

#region Remarks
//https://stackoverflow.com/questions/40281845/how-to-change-the-color-of-the-selected-item-in-xamarin-listview
//https://github.com/xamarin/xamarin-forms-samples/tree/master/Cells/ViewCell/ViewCell/ViewCell.Android
#endregion
namespace SELLEREL.Droid.cust_render
{
    public class CustomViewCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// These fields describe only the most recently created cell view, because each GetCellCore
        /// call overwrites them.
        /// </summary>
        Android.Views.View _cellCore;
        Drawable _unselectedBackground;
        bool _selected;

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            _cellCore = base.GetCellCore(item, convertView, parent, context);

            _selected = false;

            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);

            if (args.PropertyName == "IsSelected")
            {
                // The flag is flipped rather than read from the cell, so it depends on IsSelected
                // changes alternating between true and false after each GetCellCore reset.
                _selected = !_selected;

                if (_selected)
                {
                    var cell = sender as CustomViewCell;

                    _cellCore.SetBackgroundColor(cell.SelectedItemBackgroundColor.ToAndroid());
                }
                else
                {
                    _cellCore.SetBackground(_unselectedBackground);
                }
            }
        }

    }

}
