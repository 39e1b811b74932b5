/*
 * Shows a calendar popup in which only the passed-in dates are marked selectable; clicking a date
 * closes the popup and stores that date in App.sel_calendar_date for other code to read.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;

namespace SELLEREL
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class calender_popup : Rg.Plugins.Popup.Pages.PopupPage
    {
        ObservableCollection<XamForms.Controls.SpecialDate> avai_date;
        public calender_popup(ObservableCollection<DateTime> dt)
        {
            InitializeComponent();
            avai_date = new ObservableCollection<XamForms.Controls.SpecialDate>();

            foreach(var rev_dt in dt)
            {
                // Each date is rebuilt as day-monthname-year text and parsed back using the
                // current culture, so any time of day is dropped.
                avai_date.Add(new XamForms.Controls.SpecialDate(Convert.ToDateTime(
                                               rev_dt.Day.ToString() + "-" + App.getMonthName(rev_dt.Month.ToString()) + "-" + rev_dt.Year.ToString())) {  Selectable = true  });
            }
            cal_picker.SpecialDates = avai_date;
        }

        void Cal_picker_DateClicked(System.Object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            try
            {
                // The pop is not awaited, so the date is stored while the popup is still closing.
                Navigation.PopPopupAsync();

                App.sel_calendar_date = e.DateTime;

            }
            catch (Exception ex) { _ = Task.Run(() => AnalyticsService.Report(ex)); }
        }
    }
}
