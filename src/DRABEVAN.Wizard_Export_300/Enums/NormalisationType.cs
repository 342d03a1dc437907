/*
 * Lists the normalisation intervals offered for export, each with a display text and an EnumOrder
 * position, so ordered lists run from none up to one year.
 */
using System.ComponentModel;
using DRABEVAN.GeneralClasses;

namespace DRABEVAN.Wizard_Export_300.Enums
{
    public enum NormalisationType
    {
        [Description("none")]
        [EnumOrder(1)]
        None = 0,
        [Description("1 minute")]
        [EnumOrder(2)]
        OneMinute = 1,
        [Description("15 minutes")]
        [EnumOrder(3)]
        FifteenMinutes = 15,
        [Description("30 minutes")]
        [EnumOrder(4)]
        ThirtyMinutes = 30,
        [Description("1 hour")]
        [EnumOrder(5)]
        OneHour = 60,
        [Description("2 hours")]
        [EnumOrder(6)]
        TwoHours = 120,
        [Description("6 hours")]
        [EnumOrder(7)]
        SixHours = 360,
        [Description("12 hours")]
        [EnumOrder(8)]
        TwelveHours = 720,
        [Description("1 day")]
        [EnumOrder(9)]
        OneDay = 1440,
        /// <summary>
        /// Fixed intervals carry their length in minutes, such as OneDay = 24 × 60 = 1440, while
        /// calendar periods of uneven length use negative codes; sorting by value would put OneYear
        /// (-4) first, but EnumOrder keeps it last.
        /// </summary>
        [Description("1 week")]
        [EnumOrder(10)]
        OneWeek = -1,
        [Description("1 month")]
        [EnumOrder(11)]
        OneMonth = -2,
        [Description("1 quarter")]
        [EnumOrder(12)]
        OneQuarter = -3,
        [Description("1 year")]
        [EnumOrder(13)]
        OneYear = -4
    }
}
