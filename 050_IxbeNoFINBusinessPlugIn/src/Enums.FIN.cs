using System;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 收付类型：表头关联字段数据（BillHeadInfo）按表单区分应收、应付。
    /// </summary>
    public enum RecPayType
    {
        Receivable = 0,
        Payable = 1
    }

    /// <summary>
    /// 菜单隐藏条件：参数 FFUNCTION 的值（ShowMode）直接转换为此枚举。
    /// 列表过滤按 0 单据状态（Audit）、1 付款（Pay）、2 收款（Receive）检测；
    /// 保留的操作按 1 至 4（Both、Draft、PushAndDownstream、NewRow）区分，两组值互不同在一处判断。
    /// </summary>
    public enum HiddenMenuCondition
    {
        Audit = 0,
        Pay = 1,
        Receive = 2,
        Both = 1,
        Draft = 2,
        PushAndDownstream = 3,
        NewRow = 4,
        OnlySCF = 5,
        OnlyFCF = 6,
        After = 7
    }

    /// <summary>
    /// 退款单结算类型：转账与结算可组合（GetSettleType 返回两者之或）。
    /// </summary>
    [Flags]
    public enum SettleIDType
    {
        Origin = 0,
        AccountTransferSettle = 1,
        BankTransferSettle = 2,
        Reserve = 4
    }

    /// <summary>
    /// 客户端设置中按键保存的一项值（ServiceClientSetting 以 XML 序列化保存）。
    /// </summary>
    [Serializable]
    public class KeyValueData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
