/*
 * Derives a default settlement type ID and bank account row from a supplier or customer object.
 * The constructor stores the form id and object. GetSettleTypeAndAccountByBizType takes the
 * settlement type from the supplier's first SupplierBusiness row or the customer's SETTLETYPEID.
 * It then asks the nested SettleTypeAndAccountInfo which entry collection holds bank accounts, and
 * returns the row flagged IsDefault or else the first row. Form ids other than supplier and
 * customer get settlement type 0. The nested class accepts only four form ids and throws for any
 * other, and that exception escapes the method.
 */
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 结算方式及结算账户处理类
    /// </summary>
    public class SettleTypeAndAccount
    {
        /// <summary>
        /// 业务单据FormId
        /// </summary>
        private string strFormId = string.Empty;
        /// <summary>
        /// 业务单据对象
        /// </summary>
        private DynamicObject dynamicObject;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="strFormId">业务单据的FormId</param>
        /// <param name="dynamicObject">业务单据对象</param>
        public SettleTypeAndAccount(string strFormId, DynamicObject dynamicObject)
        {
            // Both values are kept unchanged and read on every call.
            this.strFormId = strFormId;
            this.dynamicObject = dynamicObject;
        }

        /// <summary>
        /// 根据业务类型获取结算方式及结算账户
        /// </summary>
        /// <param name="settleTypeId">结算方式Id</param>
        /// <param name="fbankinfoList">结算账户对象</param>
        /// <returns></returns>
        public bool GetSettleTypeAndAccountByBizType(out long settleTypeId, out DynamicObject fbankinfoList)
        {
            // The method returns false only when the object is null or empty. After the settlement
            // type step it returns true even when no bank row is found.
            bool result = false;
            settleTypeId = 0;
            fbankinfoList = null;

            // Early return leaves settleTypeId at 0 and fbankinfoList null.
            if (ObjectUtils.IsNullOrEmpty(this.dynamicObject))
            {
                return result;
            }
            //获取业务伙伴结算方式
            DynamicObject settleTypeObj = null;
            // Form id comparisons ignore case.
            if (StringUtils.EqualsIgnoreCase(this.strFormId, "BD_Supplier"))
            {
                //从供应商获取结算方式

                settleTypeObj = SettleTypeAndAccount.GetSettleTypeObjFromSup(this.dynamicObject);

            }
            else if (StringUtils.EqualsIgnoreCase(this.strFormId, "BD_Customer"))
            {
                //从客户获取结算方式
                settleTypeObj = this.dynamicObject["SETTLETYPEID"] as DynamicObject;
            }
            // With no settlement type object, settleTypeId is 0.
            settleTypeId = ObjectUtils.IsNullOrEmpty(settleTypeObj) ? 0 : Convert.ToInt64(settleTypeObj["Id"]);
            result = true;

            // This constructor throws KDException for any form id besides the four it accepts, so
            // for such ids the out values set above never reach the caller.
            SettleTypeAndAccountInfo receItemTypeInfo = new SettleTypeAndAccountInfo(this.strFormId);
            DynamicObjectCollection bankInfoList = this.dynamicObject[receItemTypeInfo.ProEntry] as DynamicObjectCollection;
            // With no bank rows the method still returns true, with fbankinfoList left null.
            if (ObjectUtils.IsNullOrEmpty(bankInfoList) || bankInfoList.Count <= 0)
            {
                return result;
            }
            // Rows [A not default, B default, C default] give B. When no row is default, the first
            // row A is used.
            var defaultArray = bankInfoList.Where(o => Convert.ToBoolean(o["IsDefault"])); //找默认账户
            if (defaultArray.IsNullOrEmptyOrWhiteSpace() || defaultArray.Count() <= 0)
            {
                //没找到的话
                fbankinfoList = bankInfoList[0];
            }
            else
            {
                //找到的话
                fbankinfoList = defaultArray.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// 从供应商对象中获取默认结算方式
        /// </summary>
        /// <param name="supplierObj"></param>
        /// <returns></returns>
        private static DynamicObject GetSettleTypeObjFromSup(DynamicObject supplierObj)
        {
            // A null or empty supplier, or one with no SupplierBusiness rows, yields null, which
            // the caller turns into settlement type 0.
            if (ObjectUtils.IsNullOrEmpty(supplierObj))
            {
                return null;
            }
            var supplierBusinessObjList = supplierObj["SupplierBusiness"] as DynamicObjectCollection;
            if (supplierBusinessObjList == null || supplierBusinessObjList.Count == 0)
            {
                return null;
            }
            // Only the first SupplierBusiness row's SettleTypeId is used, even when there are
            // several rows.
            return supplierBusinessObjList[0]["SettleTypeId"] as DynamicObject;
        }


        /// <summary>
        /// 收款的客户供应商关键信息
        /// </summary>
        private class SettleTypeAndAccountInfo
        {

            #region Propertys

            /// <summary>
            /// Property names for the partner's bank entry. They stay empty until the constructor
            /// fills them for an accepted form id.
            /// </summary>
            internal string ProEntry = string.Empty;
            internal string ProBankAccNumber = string.Empty;
            internal string ProBankAccName = string.Empty;
            internal string ProBankName = string.Empty;
            internal string BankTypeRec = string.Empty;
            internal string OpenAddressRec = string.Empty;
            internal string CnAps = string.Empty;
            #endregion

            #region method
            /// <summary>
            /// 初始化单据信息
            /// </summary>
            /// <param name="strFormId"></param>
            internal SettleTypeAndAccountInfo(string strFormId)
            {
                // The comparison ignores case, and these four ids are the only ones accepted.
                if (StringUtils.EqualsIgnoreCase(strFormId, "BD_Supplier") ||
                    StringUtils.EqualsIgnoreCase(strFormId, "BD_Customer") ||
                    StringUtils.EqualsIgnoreCase(strFormId, "BD_Empinfo") ||
                    StringUtils.EqualsIgnoreCase(strFormId, "FIN_OTHERS"))
                {
                    // 处理包括供应商、客户,员工在内的具有相同属性的单据
                    if (StringUtils.EqualsIgnoreCase(strFormId, "BD_Supplier"))
                    {
                        // Supplier, employee and other-partner bank entries share the same field
                        // names and differ only in the entry collection name.
                        this.ProEntry = "SupplierBank";
                        this.ProBankAccNumber = "BankCode";
                        this.ProBankAccName = "BankHolder";
                        this.ProBankName = "OpenBankName";
                        this.BankTypeRec = "BankTypeRec_id";
                        this.OpenAddressRec = "OpenAddressRec";
                        this.CnAps = "CNAPS";
                    }
                    else if (StringUtils.EqualsIgnoreCase(strFormId, "BD_Customer"))
                    {
                        // The customer bank entry uses its own uppercase field names.
                        this.ProEntry = "BD_CUSTBANK";
                        this.ProBankAccNumber = "BANKCODE";
                        this.ProBankAccName = "ACCOUNTNAME";
                        this.ProBankName = "OPENBANKNAME";
                        this.BankTypeRec = "BankTypeRec_id";
                        this.OpenAddressRec = "OpenAddressRec";
                        this.CnAps = "CNAPS";
                    }
                    else if (StringUtils.EqualsIgnoreCase(strFormId, "BD_Empinfo"))
                    {
                        this.ProEntry = "EmpinfoBank";
                        this.ProBankAccNumber = "BankCode";
                        this.ProBankAccName = "BankHolder";
                        this.ProBankName = "OpenBankName";
                        this.BankTypeRec = "BankTypeRec_id";
                        this.OpenAddressRec = "OpenAddressRec";
                        this.CnAps = "CNAPS";
                    }
                    else if (StringUtils.EqualsIgnoreCase(strFormId, "FIN_OTHERS"))
                    {
                        this.ProEntry = "OTHERSBANK";
                        this.ProBankAccNumber = "BankCode";
                        this.ProBankAccName = "BankHolder";
                        this.ProBankName = "OpenBankName";
                        this.BankTypeRec = "BankTypeRec_id";
                        this.OpenAddressRec = "OpenAddressRec";
                        this.CnAps = "CNAPS";
                    }
                }
                else
                {
                    // Any other form id stops here with an exception instead of leaving the names
                    // empty.
                    throw new KDException("", ResManager.LoadKDString("错误的使用SettleTypeAndAccountInfo类", "003192000009331", SubSystemType.FIN));
                }
            }
            #endregion
        }
    }
}
