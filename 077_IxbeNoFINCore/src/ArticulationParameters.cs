/*
 * Holds the settings for one reconciliation run: the current entity key, the selected debit and
 * credit field names, the matching flags and two field maps. Every member is a plain stored value
 * except three. DictDebitField and DictCreditField are lazily created and never return null.
 * ArticulationOption is read-only and is recomputed whenever AutomaticSelectBill or SelectJoinBill
 * is assigned. The class is marked Serializable, so its fields travel with it when an instance is
 * serialized.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 对账过程中的相关参数。
    /// </summary>
    [Serializable]
    public class ArticulationParameters
    {
        /// <summary>
        /// 自动对账方法相关参数用到
        /// </summary>
        private bool _bAutomaticSelectBill;
        /// <summary>
        /// Together with _bAutomaticSelectBill, this flag decides the value of
        /// _strArticulationOption. It is read in both flag setters.
        /// </summary>
        private bool _bSelectJoinBill;
        private bool _bStrictlyMatch;
        /// <summary>
        /// Only the two flag setters write this field. It stays null until one of them runs, and
        /// the ArticulationOption getter turns that null into "".
        /// </summary>
        private string _strArticulationOption;
        private string _strDebitSelectField;
        private string _strCreditSelectField;
        private string _strArticulationType;
        private bool _bIsRelatedGetData;
        private string _strBillKey;
        /// <summary>
        /// 关联列
        /// </summary>
        private Dictionary<string, string> _dictDebitField;
        /// <summary>
        /// 关联列
        /// </summary>
        private Dictionary<string, string> _dictCreditField;

        /// <summary>
        /// The getter creates an empty dictionary on first read. The setter swaps a null for a new
        /// empty dictionary. Callers can therefore add entries without a null check.
        /// </summary>
        public Dictionary<string, string> DictCreditField
        {
            get
            {
                if (this._dictCreditField == null)
                {
                    this._dictCreditField = new Dictionary<string, string>();
                }
                return this._dictCreditField;
            }
            set
            {
                // Assigning null clears the map rather than leaving the field null.
                if (value == null)
                {
                    this._dictCreditField = new Dictionary<string, string>();
                }
                else
                {
                    this._dictCreditField = value;
                }
            }
        }

        public Dictionary<string, string> DictDebitField
        {
            get
            {
                if (this._dictDebitField == null)
                {
                    this._dictDebitField = new Dictionary<string, string>();
                }
                return this._dictDebitField;
            }
            set
            {
                if (value == null)
                {
                    this._dictDebitField = new Dictionary<string, string>();
                }
                else
                {
                    this._dictDebitField = value;
                }
            }
        }

        /// <summary>
        /// 当前单据体Key
        /// </summary>
        public string BillKey
        {
            get
            {
                return this._strBillKey;
            }
            set
            {
                this._strBillKey = value;
            }
        }

        /// <summary>
        /// 是否需要关联统收支对账处理
        /// </summary>
        public bool IsRelatedGetData
        {
            get { return this._bIsRelatedGetData; }
            set { this._bIsRelatedGetData = value; }
        }

        /// <summary>
        /// 当前处理的对账类型
        /// </summary>
        public string ArticulationType
        {
            get { return this._strArticulationType; }
            set { this._strArticulationType = value; }
        }
        /// <summary>
        /// 选中的贷方字段名称
        /// </summary>
        public string CreditSelectField
        {
            get { return this._strCreditSelectField; }
            set { this._strCreditSelectField = value; }
        }
        /// <summary>
        /// 选中的借方字段名称
        /// </summary>
        public string DebitSelectField
        {
            get { return this._strDebitSelectField; }
            set { this._strDebitSelectField = value; }
        }

        /// <summary>
        /// 自动对账时，使用的条件过滤属性
        /// </summary>
        public string ArticulationOption
        {
            // Before either flag has been assigned, this returns "" instead of null.
            get
            {
                if (this._strArticulationOption == null)
                {
                    this._strArticulationOption = "";
                }
                return this._strArticulationOption;
            }
        }

        /// <summary>
        /// 对账数据是否需要严格匹配
        /// </summary>
        public bool StrictlyMatch
        {
            get
            {
                return this._bStrictlyMatch;
            }
            set
            {
                this._bStrictlyMatch = value;
            }
        }

        /// <summary>
        /// 是否需要自动选择源单处理
        /// </summary>
        public bool AutomaticSelectBill
        {
            get
            {
                return this._bAutomaticSelectBill;
            }
            set
            {
                this._bAutomaticSelectBill = value;
                // Both setters apply the same rule to the current pair of flags, so the final
                // option does not depend on which flag is set first. SelectJoinBill wins over
                // AutomaticSelectBill. For example, setting AutomaticSelectBill = true and then
                // SelectJoinBill = true gives "FSelectJoinBill". Clearing SelectJoinBill
                // afterwards falls back to "FAutomaticSelectBill".
                if (this._bSelectJoinBill)
                {
                    this._strArticulationOption = "FSelectJoinBill";
                }
                else if (this._bAutomaticSelectBill)
                {
                    this._strArticulationOption = "FAutomaticSelectBill";
                }
                else
                {
                    this._strArticulationOption = "";
                }
            }
        }

        /// <summary>
        /// Assigning this flag also rewrites ArticulationOption, using the same priority as the
        /// AutomaticSelectBill setter.
        /// </summary>
        public bool SelectJoinBill
        {
            get
            {
                return this._bSelectJoinBill;
            }
            set
            {
                this._bSelectJoinBill = value;
                if (this._bSelectJoinBill)
                {
                    this._strArticulationOption = "FSelectJoinBill";
                }
                else if (this._bAutomaticSelectBill)
                {
                    this._strArticulationOption = "FAutomaticSelectBill";
                }
                else
                {
                    this._strArticulationOption = "";
                }
            }
        }
    }
}
