/*
 * Describes an organization parameter read from T_ORG_Organizations, whose choices and validity
 * depend on a sibling parameter in the same function element. That sibling is either a
 * consolidation scope type (CR_ScopeType) or an accounting system (Org_AccountSystem).
 * GetParentNumber finds the first such sibling, returns its text value and records its form id and
 * prompt in a BaseDataFormIDMsg. GetFilter turns that value into an SQL condition limiting
 * organizations to the parent's members, and Validate rejects input while a found parent is still
 * blank. With no such sibling, the filter is empty and validation passes.
 */
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Data.SqlClient;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 组织项属性
    /// </summary>
    public class OrgPropertyDesc : BaseDataPropertyDesc
    {
        /// <summary>
        /// 组织项：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FOrgID";
            }
        }

        /// <summary>
        /// 组织项：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_ORG_Organizations";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "ORG_Organizations";
            }
        }

        /// <summary>
        /// 验证值的有效性（用于约束输入的固定类型的值）
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            // A non-null value is checked only against the parent rule, not by the base check, and
            // a null value goes to the base check instead.
            if (value != null)
                return Validate(adpter);

            return base.Validate(adpter, value);
        }

        /// <summary>
        /// 取得查询的过滤条件
        /// </summary>
        /// <param name="adpter"></param>
        /// <returns>过滤条件字符串</returns>
        public override string GetFilter(FunctionElementAdpter adpter)
        {
            BaseDataFormIDMsg baseDataFormIDMsg = new BaseDataFormIDMsg();
            string parentNumberMsg = GetParentNumber(adpter, baseDataFormIDMsg);
            string startNumber = parentNumberMsg;
            string endNumber = parentNumberMsg;
            // A value such as 01:05 is a range giving start 01 and end 05. A value with no colon,
            // or with a colon at position 0, is used as both bounds. With more colons only the
            // first two segments count, so a:b:c gives a and b.
            if (parentNumberMsg.IndexOf(":") > 0)
            {
                startNumber = parentNumberMsg.Split(':')[0];
                endNumber = parentNumberMsg.Split(':')[1];
            }
            // Single quotes are doubled because both bounds are pasted into the SQL text by
            // string.Format.
            startNumber = startNumber.Replace("'", "''");
            endNumber = endNumber.Replace("'", "''");

            // A blank parent value, including the empty string returned when no parent sibling
            // exists, falls through to the empty filter.
            if (!string.IsNullOrWhiteSpace(parentNumberMsg))
            {
                /// 合并范围
                if (baseDataFormIDMsg.ParentObjectFormID == "CR_ScopeType")
                {
                    // Keeps companies listed in the scope entries of any scope type whose number
                    // is within the range, and also requires the document and forbid status
                    // columns to equal the literals given.
                    return string.Format(@" FDocumentStatus = 'C' And FForbidStatus = 'A' 
                                AND FORGID IN (SELECT CR_C.FCOMPANYID FROM T_CR_COMPANY CR_C
                                INNER JOIN T_CR_SCOPE CR_S ON CR_S.FENTRYID = CR_C.FENTRYID
                                WHERE CR_S.FID IN(SELECT FID FROM T_CR_SCOPETYPE WHERE FNUMBER>='{0}' AND FNUMBER<='{1}'))", startNumber, endNumber);
                }
                /// 核算体系
                if (baseDataFormIDMsg.ParentObjectFormID == "Org_AccountSystem")
                {
                    // Keeps main organizations of entries in any accounting system whose number is
                    // within the range; unlike the scope branch, no status columns are tested.
                    return
                        string.Format(
                            @" FOrgID IN ( SELECT oase.FMainOrgID FROM T_ORG_ACCTSYSENTRY oase
                                INNER JOIN T_ORG_ACCOUNTSYSTEM oas ON oas.FACCTSYSTEMID = oase.FACCTSYSTEMID
                                WHERE oas.FNUMBER >= '{0}' AND oas.FNUMBER<='{1}' )", startNumber, endNumber);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Fails with the prompt chosen by GetParentNumber only when a parent sibling was found but
        /// its value is blank or whitespace. An absent parent or a filled one passes.
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            BaseDataFormIDMsg baseDataFormIDMsg = new BaseDataFormIDMsg();
            string parentNumberMsg = GetParentNumber(adpter, baseDataFormIDMsg);
            /// 父项基础资料（合并范围、核算体系）的值为空时，提示
            if (string.IsNullOrWhiteSpace(parentNumberMsg) && !string.IsNullOrWhiteSpace(baseDataFormIDMsg.ParentObjectFormID))
                return new Tuple<bool, string>(false, baseDataFormIDMsg.Msg);

            return new Tuple<bool, string>(true, string.Empty);
        }

        /// <summary>
        /// Walks the descriptors in collection order and stops at the first
        /// DynamicBaseDataPropertyDesc whose form id matches either parent, ignoring case. It
        /// returns that descriptor's ValueToString and stores the canonical spelling that GetFilter
        /// compares with ==. Otherwise it returns an empty string and leaves the holder untouched.
        /// </summary>
        private string GetParentNumber(FunctionElementAdpter adpter, BaseDataFormIDMsg baseDataFormIDMsg)
        {
            string parentValue = "";
            /// 取得合并范围、核算体系和其值
            foreach (var item in adpter.PropertyDescCollection)
            {
                DynamicBaseDataPropertyDesc propertyDesc = item as DynamicBaseDataPropertyDesc;
                if (propertyDesc != null)
                {
                    if (propertyDesc.BaseDataFormID.Equals("CR_ScopeType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        parentValue = propertyDesc.ValueToString;
                        baseDataFormIDMsg.ParentObjectFormID = "CR_ScopeType";
                        baseDataFormIDMsg.Msg = ResManager.LoadKDString("请先输入合并方案！", "002410030021628", SubSystemType.GL);
                        break;
                    }
                    else if (propertyDesc.BaseDataFormID.Equals("Org_AccountSystem", StringComparison.InvariantCultureIgnoreCase))
                    {
                        parentValue = propertyDesc.ValueToString;
                        baseDataFormIDMsg.ParentObjectFormID = "Org_AccountSystem";
                        baseDataFormIDMsg.Msg = ResManager.LoadKDString("核算体系不能为空，请先输入核算体系！", "002410030020911", SubSystemType.GL);
                        break;
                    }
                }
            }
            return parentValue;
        }

        /// <summary>
        /// Out-style carrier that lets GetParentNumber hand back the parent kind and its
        /// blank-value prompt; both properties stay null when no parent is found.
        /// </summary>
        private class BaseDataFormIDMsg
        {
            /// <summary>
            /// 实体类型（例如：合并范围、核算体系、客户类别等）
            /// </summary>
            public string ParentObjectFormID { get; set; }

            /// <summary>
            /// 父项基础资料为空时，弹出框提示消息
            /// </summary>
            public string Msg { get; set; }
        }
    }
}
