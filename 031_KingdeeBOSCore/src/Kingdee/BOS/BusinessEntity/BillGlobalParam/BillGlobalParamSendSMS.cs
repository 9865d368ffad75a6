/*
 * Wraps a DynamicObject as a typed view of one SMS-sending setting, so callers read and write its
 * values through properties that each map to one key of the underlying entity. An implicit
 * conversion lets a DynamicObject be used wherever this view is expected. An explicit IComparable
 * implementation gives a fixed field-by-field order for sorting lists of these settings.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BillGlobalParam
{
    public class BillGlobalParamSendSMS : DynamicObjectView, IComparable<BillGlobalParamSendSMS>
    {
        /// <summary>
        /// Each conversion builds a new view over obj, so converting the same object twice gives
        /// two distinct view instances.
        /// </summary>
        public static implicit operator BillGlobalParamSendSMS(DynamicObject obj)
        {
            return new BillGlobalParamSendSMS(obj);
        }

        public BillGlobalParamSendSMS(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 业务编码
        /// </summary>
        public string SMSOperationCode
        {
            // Unlike most text getters here, this one calls ToString, so a non-string stored value
            // still yields text, and a missing value yields an empty string instead of null.
            get { return this.DataEntity["SMSOperationCode"] != null ? this.DataEntity["SMSOperationCode"].ToString() : ""; }
            set { this.DataEntity["SMSOperationCode"] = value; }
        }

        /// <summary>
        /// 业务名称
        /// </summary>
        public string SMSOperationName
        {
            // The as cast yields null both when the value is missing and when the stored value is
            // not a string.
            get { return this.DataEntity["SMSOperationName"] as string; }
            set { this.DataEntity["SMSOperationName"] = value; }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool SMSIsStart
        {
            // A null value reads as false. Any other value goes through Convert.ToBoolean, so for
            // example the string "True" reads as true.
            get { return this.DataEntity["SMSIsStart"] != null ? Convert.ToBoolean(this.DataEntity["SMSIsStart"]) : false; }
            set { this.DataEntity["SMSIsStart"] = value; }
        }

        /// <summary>
        /// 业务消息
        /// </summary>
        public string SMSMSG
        {
            get { return this.DataEntity["SMSMSG"] as string; }
            set { this.DataEntity["SMSMSG"] = value; }
        }

        /// <summary>
        /// 业务消息标识
        /// </summary>
        public string SMSMSGID
        {
            get { return this.DataEntity["SMSMSGID"] as string; }
            set { this.DataEntity["SMSMSGID"] = value; }
        }

        /// <summary>
        /// 插件类型描述
        /// </summary>
        public string SMSPlugInInfo
        {
            get { return this.DataEntity["SMSPlugInInfo"] as string; }
            set { this.DataEntity["SMSPlugInInfo"] = value; }
        }

        /// <summary>
        /// 接收者
        /// </summary>
        public string SMSReceiver
        {
            // The entity keys for the receiver, receiver value and send type are upper case and
            // differ from the property names, so code that reads the entity directly must use
            // these exact keys.
            get { return this.DataEntity["SMSRECEIVER"] as string; }
            set { this.DataEntity["SMSRECEIVER"] = value; }
        }

        /// <summary>
        /// 接收者值
        /// </summary>
        public string SMSReceiverValue
        {
            get { return this.DataEntity["SMSRECEIVERVALUE"] as string; }
            set { this.DataEntity["SMSRECEIVERVALUE"] = value; }
        }

        public bool IsBomb
        {
            // Convert.ToBoolean returns false for a null object, so a missing value reads as false
            // here as well.
            get { return Convert.ToBoolean(this.DataEntity["IsBomb"]); }
            set { this.DataEntity["IsBomb"] = value; }
        }

        /// <summary>
        /// 发送方式
        /// </summary>
        public string SMSType
        {
            get { return this.DataEntity["SMSTYPE"] as string; }
            set { this.DataEntity["SMSTYPE"] = value; }
        }

        /// <summary>
        /// Compares each field in turn and stops at the first difference.
        /// A text property that is null orders before any non-null text.
        /// </summary>
        int IComparable<BillGlobalParamSendSMS>.CompareTo(BillGlobalParamSendSMS other)
        {
            // Keys in order: enabled flag, operation name, code, message, message id, plug-in
            // info, receiver, IsBomb, receiver value, send type. For the flags false sorts before
            // true, so disabled settings come first. string.Compare is culture-sensitive and
            // case-sensitive. Being explicit, this is reached only through
            // IComparable<BillGlobalParamSendSMS>, for example by List.Sort, and other must not be
            // null.
            int result = this.SMSIsStart.CompareTo(other.SMSIsStart);
            if (result == 0) result = string.Compare(this.SMSOperationName, other.SMSOperationName);
            if (result == 0) result = string.Compare(this.SMSOperationCode, other.SMSOperationCode);
            if (result == 0) result = string.Compare(this.SMSMSG, other.SMSMSG);
            if (result == 0) result = string.Compare(this.SMSMSGID, other.SMSMSGID);
            if (result == 0) result = string.Compare(this.SMSPlugInInfo, other.SMSPlugInInfo);
            if (result == 0) result = string.Compare(this.SMSReceiver, other.SMSReceiver);
            if (result == 0) result = this.IsBomb.CompareTo(other.IsBomb);
            if (result == 0) result = string.Compare(this.SMSReceiverValue, other.SMSReceiverValue);
            if (result == 0) result = string.Compare(this.SMSType, other.SMSType);
            return result;
        }
    }
}
