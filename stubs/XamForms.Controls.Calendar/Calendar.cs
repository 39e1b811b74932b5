// Stand-in for the XamForms.Controls.Calendar package (not served by any registry here): a month calendar whose
// special dates are the only selectable ones when DisableAllDates is set; a tap on a date raises DateClicked.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class SpecialDate
    {
        public SpecialDate(DateTime date) { Date = date; }

        public DateTime Date { get; set; }
        public bool Selectable { get; set; }
    }

    public class DateTimeEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }

    public class Calendar : StackLayout
    {
        public event EventHandler<DateTimeEventArgs> DateClicked;

        public ICollection<SpecialDate> SpecialDates { get; set; }
        public DateTime? SelectedDate { get; set; }
        public DateTime StartDate { get; set; } = DateTime.Today;
        public DayOfWeek StartDay { get; set; }
        public bool DisableAllDates { get; set; }
        public bool ShowNumberOfWeek { get; set; }
        public double BorderWidth { get; set; }
        public double SelectedBorderWidth { get; set; }
        public double OuterBorderWidth { get; set; }
        public double DisabledBorderWidth { get; set; }
        public double TitleLeftArrowBorderWidth { get; set; }
        public double TitleRightArrowBorderWidth { get; set; }
        public Color DatesBackgroundColor { get; set; }
        public Color DisabledBackgroundColor { get; set; }
        public Color DatesTextColor { get; set; }
        public Color DatesTextColorOutsideMonth { get; set; }
        public Color DisabledTextColor { get; set; }
        public Color SelectedBorderColor { get; set; }
        public Color TitleLabelTextColor { get; set; }
        public Color TitleLeftArrowTextColor { get; set; }
        public Color TitleRightArrowTextColor { get; set; }
        public string DatesFontFamily { get; set; }
        public string DatesFontFamilyOutsideMonth { get; set; }
        public string DisabledFontFamily { get; set; }
        public string NumberOfWeekFontFamily { get; set; }
        public string SelectedFontFamily { get; set; }
        public string TitleLabelFontFamily { get; set; }
        public string WeekdaysFontFamily { get; set; }

        /// <summary>Whether a tap on this date is taken: a special date marked selectable, or any date when not all are disabled.</summary>
        public bool IsSelectable(DateTime date)
        {
            var special = SpecialDates?.FirstOrDefault(d => d.Date.Date == date.Date);
            return special != null ? special.Selectable : !DisableAllDates;
        }

        /// <summary>A tap on a day of the month.</summary>
        public bool ClickDate(DateTime date)
        {
            if (!IsSelectable(date))
                return false;
            SelectedDate = date.Date;
            DateClicked?.Invoke(this, new DateTimeEventArgs { DateTime = date.Date });
            return true;
        }
    }
}
