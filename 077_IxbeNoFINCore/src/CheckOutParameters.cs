/*
 * Carries the settings and results of a period checkout between steps. It holds the target and
 * current year and period, the selected accounting system, organization and policy objects, and
 * the error list and success map. Apart from two lazy or clamped getters, it does nothing but
 * store values.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 结账处理中的相关参数
    /// </summary>
    [Serializable]
    public class CheckOutParameters
    {
        /// <summary>
        /// Sets DimensionId to 0 and UsePartition to false. These match the defaults the runtime
        /// already gives these types.
        /// </summary>
        public CheckOutParameters()
        {
            this.DimensionId = 0;
            this.UsePartition = false;
        }
        #region 初始化

        private int _selectedValue;
        private DynamicObject _dyAcctgSysValue = null;
        private DynamicObject _dyAcctgOrgValue = null;
        private DynamicObject _dyAcctPolicyValue = null;
        /// <summary>
        /// The checkout year and period and the current year and period are stored independently.
        /// Nothing here checks that they are consistent with each other.
        /// </summary>
        private int _iCheckOutYear;
        private int _iCheckOutPeriod;
        private int _iCurrentYear;
        private int _iCurrentPeriod;
        private List<string> _listErrInfo = null;

        #endregion

        #region 属性

        /// <summary>
        /// The getter creates an empty list on first read. The setter still accepts null, and the
        /// next read then replaces it with a new empty list.
        /// </summary>
        public List<string> ErrInfoList
        {
            get
            {
                if (this._listErrInfo == null)
                {
                    this._listErrInfo = new List<string>();
                }
                return this._listErrInfo;
            }
            set { this._listErrInfo = value; }
        }

        public string TempProOrderInfoTable
        {
            get;
            set;
        }

        public int CurrentYear
        {
            get { return this._iCurrentYear; }
            set { this._iCurrentYear = value; }
        }
        public int CurrentPeriod
        {
            get { return this._iCurrentPeriod; }
            set { this._iCurrentPeriod = value; }
        }
        public int CheckOutPeriod
        {
            get { return this._iCheckOutPeriod; }
            set { this._iCheckOutPeriod = value; }
        }
        public int CheckOutYear
        {
            get { return this._iCheckOutYear; }
            set { this._iCheckOutYear = value; }
        }

        /// <summary>
        /// 结账的类型，结账还是反结账
        /// </summary>
        public int IsCheckOut
        {
            get
            {
                // Any stored value outside 0–1 is written back as 1 on read, so the getter only
                // returns 0 or 1. For example, after IsCheckOut = 5, reading it returns 1 and the
                // field becomes 1.
                if (_selectedValue < 0 || _selectedValue > 1)
                {
                    _selectedValue = 1;
                }
                return _selectedValue;
            }
            set { _selectedValue = value; }
        }
        public DynamicObject AcctgSysValue
        {
            get { return _dyAcctgSysValue; }
            set { _dyAcctgSysValue = value; }
        }
        public DynamicObject AcctgOrgValue
        {
            get { return _dyAcctgOrgValue; }
            set { _dyAcctgOrgValue = value; }
        }
        public DynamicObject AcctPolicyValue
        {
            get { return _dyAcctPolicyValue; }
            set { _dyAcctPolicyValue = value; }
        }
        public bool InitBindKey { get; set; }

        public object CBCheckOutClassObj { get; set; }
        public long CheckOutToYearAcctgID { get; set; }
        public long CheckOutCurYearAcctgID { get; set; }

        /// <summary>
        /// 所有会计体系是否使用统一的核算维度方案，用于结账操作
        /// </summary>
        public bool OnlyOneCalAcctgDimension { get; set; }

        /// <summary>
        /// 记录结账过程中出错的信息的界面KEY
        /// </summary>
        public CheckOutItem ErrorCheckOutItem { get; set; }

        /// <summary>
        /// 记录结账过程中额成功信息的界面KEY
        /// </summary>
        public Dictionary<string, bool> SuccessCheckOutItem { get; set; }

        /// <summary>
        /// The constructor starts this at 0.
        /// </summary>
        public long DimensionId { get; set; }

        public bool UsePartition { get; set; }
        #endregion

    }
}
