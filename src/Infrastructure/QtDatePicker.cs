/*
 * Date picker built from three DateScrollLists. Awake subscribes to their change events. Start
 * fills years from 1900 to the year before the current one, months 1 to 12, and the days of
 * DefaultDate's month. It then scrolls each list to DefaultDate. A year or month change rebuilds
 * the day list for the new month length. Any change that produces a new valid date updates
 * CurrentDate and raises OnDateChanged.
 */
using System;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class QtDatePicker : MonoBehaviour
    {
        [SerializeField] private DateScrollList mDayList;
        [SerializeField] private DateScrollList mMonthList;
        [SerializeField] private DateScrollList mYearList;

        public DateTime DefaultDate { get; set; }

        public DateTime CurrentDate { get; private set; }

        public event Action<DateTime> OnDateChanged;

        #region Unity回调函数

        public void Awake()
        {
            mYearList.OnChangeValue += YearList_OnChangeValue;
            mMonthList.OnChangeValue += MonthList_OnChangeValue;
            mDayList.OnChangeValue += DayList_OnChangeValue;
        }

        public void Start()
        {
            InitDate();
        }

        #endregion

        private void InitDate()
        {
            // Each list snaps to its centered item 0.1 s after its next Update.
            mYearList.isInit = true;
            mMonthList.isInit = true;
            mDayList.isInit = true;

            // 设置年份
            mYearList.SetBounds(1900, DateTime.Now.Year - 1);

            // 设置月份
            mMonthList.SetBounds(1, 12);

            // The ScrollTo indices below reduce to Year − 1900, Month − 1 and Day − 1, so December
            // is index 11. A DefaultDate before 1900, such as the unset default, clamps to index
            // 0.
            var max = DateTime.DaysInMonth(DefaultDate.Year, DefaultDate.Month);

            // 设置每月日期
            mDayList.SetBounds(1, max);

            // 设置年份初始值
            mYearList.ScrollTo(mYearList.mItemList.Count - (DateTime.Now.Year - 1 - DefaultDate.Year) - 1);

            // 设置月份初始值
            mMonthList.ScrollTo(mMonthList.mItemList.Count - (12 - DefaultDate.Month) - 1);

            // 设置每月日期初始值
            mDayList.ScrollTo(mDayList.mItemList.Count - (max - DefaultDate.Day) - 1);
        }

        /// <summary>
        ///     年份发生变化
        /// </summary>
        private void YearList_OnChangeValue()
        {
            // Values stay 0 until a list has selected an item, and DaysInMonth throws for a month
            // outside 1 to 12.
            if (mYearList.Value > 0 && mMonthList.Value >= 1 && mMonthList.Value <= 12)
            {
                var max = DateTime.DaysInMonth(mYearList.Value, mMonthList.Value);

                // 设置每月日期
                mDayList.SetBounds(1, max);

                DateScrollList_OnChangeValue();
            }
        }

        /// <summary>
        ///     月份发生变化
        /// </summary>
        private void MonthList_OnChangeValue()
        {
            if (mYearList.Value > 0 && mMonthList.Value >= 1 && mMonthList.Value <= 12)
            {
                var max = DateTime.DaysInMonth(mYearList.Value, mMonthList.Value);

                // 设置每月日期
                mDayList.SetBounds(1, max);

                DateScrollList_OnChangeValue();
            }
        }

        /// <summary>
        ///     日期发生变化
        /// </summary>
        private void DayList_OnChangeValue()
        {
            DateScrollList_OnChangeValue();
        }

        /// <summary>
        ///     当日期发生变化时
        /// </summary>
        private void DateScrollList_OnChangeValue()
        {
            // A day past the new month's length, such as 31 in month 4, or any zero part makes the
            // constructor throw. The catch then leaves CurrentDate unchanged and raises nothing.
            try
            {
                if (CurrentDate.Year != mYearList.Value || CurrentDate.Month != mMonthList.Value ||
                    CurrentDate.Day != mDayList.Value)
                {
                    CurrentDate = new DateTime(mYearList.Value, mMonthList.Value, mDayList.Value);
                    OnDateChanged?.Invoke(CurrentDate);
                }
            }
            catch
            {
            }
        }
    }
}
