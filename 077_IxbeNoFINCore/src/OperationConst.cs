namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public class OperationConst
    {
        //单据状态控制
        /// <summary>
        /// 反写核销
        /// </summary>
        public const string RedWriteOff = "IsRedWriteOff";
        /// <summary>
        /// 出纳复核
        /// </summary>
        public const string CashierReCheck = "IsCashierRecheck";
        /// <summary>
        /// 重新计算
        /// </summary>
        public const string Refresh = "Refresh";
        /// <summary>
        /// 编辑
        /// </summary>
        public const string Edit = "Edit";
        /// <summary>
        /// 审核
        /// </summary>
        public const string Audit = "Audit";
        /// <summary>
        /// 提交
        /// </summary>
        public const string Submit = "Submit";
        /// <summary>
        /// 保存
        /// </summary>
        public const string Save = "Save";
        /// <summary>
        /// 用于匹配单据状态控制中的修改
        /// </summary>
        public const string Update = "Update";
        /// <summary>
        /// 插入
        /// </summary>
        public const string Insert = "Insert";
        /// <summary>
        /// 匹配单中的删除
        /// </summary>
        public const string DELETE = "DELETE";
        /// <summary>
        /// 匹配单中的关闭
        /// </summary>
        public const string CANCEL = "CANCEL";
        /// <summary>
        /// 匹配单中的保存
        /// </summary>
        public const string SAVE = "SAVE";
        /// <summary>
        /// 匹配单中的反关闭
        /// </summary>
        public const string UNCANCEL = "UNCANCEL";
        /// <summary>
        /// 成功匹配后，实际操作：禁用
        /// </summary>
        public const string Enable = "Enable";
        /// <summary>
        /// 网银操作
        /// </summary>
        public const string Synchronism = "Synchronism";
        /// <summary>
        /// 修改银行回单状态
        /// </summary>
        public const string ModifyBankStatus = "ModifyBankStatus";
        /// <summary>
        /// 撤销网银操作
        /// </summary>
        public const string CancelWB = "CancelWB";

        /// <summary>
        /// 维护操作状态
        /// </summary>
        public const string SubmitBank = "SubmitBank";

        /// <summary>
        /// 下载网银电子回单
        /// </summary>
        public const string DownLoadElect = "DownLoadElect";

        /// <summary>
        /// 单据体复制行操作
        /// </summary>
        public const string ADDNEW = "NEW";
        /// <summary>
        /// 单据体复制行操作
        /// </summary>
        public const string COPYNEW = "COPY";

        /// <summary>
        /// 复制行操作
        /// </summary>
        public const string CopyEntryRow = "CopyEntryRow";

        /// <summary>
        /// 付款确认付款完成
        /// </summary>
        public const string PaymentConfirm = "PaymentConfirm";

        /// <summary>
        /// 付款确认付款完成
        /// </summary>
        public const string CancelPaymentConfirm = "CancelPaymentConfirm";

        /// <summary>
        /// 付款确认付款完成
        /// </summary>
        public const string EntryPaymentConfirm = "EntryPaymentConfirm";

        /// <summary>
        /// 付款确认付款完成
        /// </summary>
        public const string EntryCancelPaymentConfirm = "EntryCancelPaymentConfirm";

        /// <summary>
        /// The _M variants are separate keys from EntryPaymentConfirm and
        /// EntryCancelPaymentConfirm. An exact string comparison never treats them as the same
        /// operation.
        /// </summary>
        public const string EntryPaymentConfirm_M = "EntryPaymentConfirm_M";

        public const string EntryCancelPaymentConfirm_M = "EntryCancelPaymentConfirm_M";

        /// <summary>
        /// Save and SAVE, and also the DELETE and CANCEL style keys, differ from their mixed-case
        /// relatives only by case. A case-insensitive comparison would merge them.
        /// </summary>
        public const string OverseasSubmit = "OverseasSubmit";

        public const string SynFinishtime = "SynFinishtime";
        /// <summary>
        /// 下载国际收支申报单证明文件
        /// </summary>
        public const string DownReceiptFile = "DownReceiptFile";
    }
}
