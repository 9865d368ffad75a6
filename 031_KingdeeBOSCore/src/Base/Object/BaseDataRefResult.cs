/*
 * A serializable holder for one base-data object found by a reference lookup: its Id, form ID and
 * name, number and name, bill number and BaseObjectId. It has no logic. Every property starts null
 * until whoever builds the result sets it.
 */
using System;

namespace Kingdee.BOS.Core.Base.Object
{
	/// <summary>
	/// 基础资料取值后用于参照维度对查询的具体的基础资料对象
	/// </summary>
	[Serializable]
	public class BaseDataRefResult
	{
        #region Public Properties

        public object Id
        {
            get;
            set;
        }
        public string FormId
        {
            get;
            set;
        }
        public string FormName
        {
            get;
            set;
        }
        public string BDNumber
        {
            get;
            set;
        }
        public string BDName
        {
            get;
            set;
        }
        public string BillNo
        {
            get;
            set;
        }
        public string BaseObjectId
        {
            get;
            set;
        }

        #endregion

    }
}
