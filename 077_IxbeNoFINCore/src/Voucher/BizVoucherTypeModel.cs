/*
 * Models a business voucher being assembled in memory: a header with its list of entry rows. Each
 * row can turn itself into a platform DynamicObject for a given entry type. Callers fill the
 * header fields and add rows to EntryRows. For each row they then call CreateEntryRowObj with the
 * entry type that exposes the target properties. Header totals are not computed from the rows
 * here, so DebitTotal and CreditTotal hold whatever the caller sets.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Voucher
{
    /// <summary>
    /// 业务凭证的单据头拼装模型
    /// </summary>
    public class BizVchHeader
    {
        public BizVchHeader()
        {
            // The list is created here and its setter is private, so the same list instance lives
            // as long as the header. Callers change it only by adding or removing rows, and it is
            // never null.
            EntryRows = new List<BizVchEntryRow>();
        }

        public List<BizVchEntryRow> EntryRows { get; private set; }

        public long VoucherId { get; set; }

        public string BillNo { get; set; }

        public string TemplateID { get; set; }

        public string TmplGroupID { get; set; }

        public long SourceBillID { get; set; }

        public string SourceBillNo { get; set; }

        public DateTime Date { get; set; }

        public DateTime BusDate { get; set; }

        public int Year { get; set; }

        public int Period { get; set; }

        public long VoucherGroupId { get; set; }

        public long SettleTypeId { get; set; }

        public string SettleNo { get; set; }

        /// <summary>
        /// These totals are plain settable values and are not kept in step with EntryRows.
        /// </summary>
        public decimal DebitTotal { get; set; }

        public decimal CreditTotal { get; set; }

        public string ExStatus { get; set; }

        public int CreatorId { get; set; }

        public int AttachMents { get; set; }

        public string VchSort { get; set; }

    }

    /// <summary>
    /// 凭证的分录模型
    /// </summary>
    public class BizVchEntryRow
    {
        /// <summary>
        /// The constructor sets nothing, so reference members such as FlexFieldValues start as null
        /// and numbers start at zero.
        /// </summary>
        public BizVchEntryRow()
    {

        }

        /// <summary>
        /// Creates a new DynamicObject of type dt and copies this row's values into the matching
        /// properties of dt, then returns it. dt must expose every property used below. Some fields
        /// live on this model only and are not copied: AccountNumber, AcctOrgName, FlexFieldValues,
        /// AmountCurrencyId, IsHookEntry, UnitGroupType, SubSeq, SourceRowSeq, SeqForQty,
        /// CashFlowItem and CashFlowIndirectItem.
        /// </summary>
        public DynamicObject CreateEntryRowObj(BizVoucherEntryType dt)
        {
            DynamicObject dto = new DynamicObject(dt);
            // TplEntryId fills the entry-id property, and further down DCDirectory fills the DC
            // property. The names differ between model and entry type.
            dt.VchEntryIdProperty.SetValueFast(dto, this.TplEntryId);
            dt.ProfitProperty.SetValueFast(dto, this.Profit);
            dt.ExplanationProperty.SetValueFast(dto, this.Explanation);
            dt.AcctMapIDProperty.SetValueFast(dto, this.AcctMapId);
            dt.AccountIdProperty.SetValueFast(dto, this.AccountId);
            dt.DetailDescProperty.SetValueFast(dto, this.DetailDesc);
            dt.DetailIdProperty.SetValueFast(dto, this.DetailId);
            dt.IsAutoCalAmountForProperty.SetValueFast(dto, this.IsAutoCalAmountFor);
            dt.IsAutoCalRateProperty.SetValueFast(dto, this.IsAutoCalRate);
            dt.ExchangeRateTypeProperty.SetValueFast(dto, this.ExchangeRateType);
            dt.ExchangeRateProperty.SetValueFast(dto, this.ExchangeRate);
            dt.CurrencyIdProperty.SetValueFast(dto, this.CurrencyId);
            dt.AmountForProperty.SetValueFast(dto, this.AmountFor);
            dt.AmountProperty.SetValueFast(dto, this.Amount);
            dt.DCProperty.SetValueFast(dto, this.DCDirectory);
            dt.DebitProperty.SetValueFast(dto, this.Debit);
            dt.CreditProperty.SetValueFast(dto, this.Credit);
            dt.SettleNoProperty.SetValueFast(dto, this.SettleNo);
            dt.SettleTypeIDProperty.SetValueFast(dto, this.SettleTypeID);
            dt.BusNoProperty.SetValueFast(dto, this.BusNo);
            dt.VchTemplateInfoProperty.SetValueFast(dto,this.VchTemplateInfo);

            /////扩展用的****数量金额字段
            dt.UnitPriceProperty.SetValue(dto, this.UnitPrice);
            // The quantity and unit fields are written with SetValue rather than SetValueFast,
            // unlike the fields above.
            dt.MeasureUnitIDProperty.SetValue(dto, this.MeasureUnitID);
            dt.QuantityProperty.SetValue(dto, this.Quantity);
            dt.AcctUnitQtyProperty.SetValue(dto, this.AcctUnitQty);
            dt.BaseUnitQtyProperty.SetValue(dto, this.BaseUnitQty);
            // Each call builds a fresh object, so calling it twice gives two independent rows.
            return dto;
        }

        /// <summary>
        /// These ids are text, while AccountId, DetailId and CurrencyId below are numeric.
        /// </summary>
        public string TplEntryId { get; set; }
        public string Profit { get; set; }
        public string Explanation { get; set; }
        public string AcctMapId { get; set; }
        public long AccountId { get; set; }
        /// <summary>
        /// 科目代码
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// 科目组织名称，显示给处理器看的
        /// </summary>
        public string AcctOrgName { get; set; }
        public long DetailId { get; set; }
        public string DetailDesc { get; set; }
        /// <summary>
        /// 核算维度信息，显示给用户看的
        /// </summary>
        public List<Tuple<string, string>> FlexFieldValues { get; set; }
        public long CurrencyId { get; set; }
        public bool IsAutoCalAmountFor { get; set; }
        public decimal AmountFor { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// AmountCurrencyId sits beside CurrencyId but is not written by CreateEntryRowObj.
        /// </summary>
        public long AmountCurrencyId { get; set; }
        public long ExchangeRateType { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool IsAutoCalRate { get; set; }
        /// <summary>
        /// DCDirectory holds the debit or credit direction as an int and goes to the entry's DC
        /// property.
        /// </summary>
        public int DCDirectory { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public long SettleTypeID { get; set; }
        public string SettleNo { get; set; }
        /// <summary>
        /// A public field, not a property, and CreateEntryRowObj does not copy it.
        /// </summary>
        public bool IsHookEntry;

        public int MeasureUnitID { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal Quantity { get; set; }

        public decimal AcctUnitQty { get; set; }

        public decimal BaseUnitQty { get; set; }

        /// <summary>
        /// 单位组类型
        /// 1非成套件    2成套件  3 :关键件
        /// </summary>
        public int UnitGroupType { get; set; }

        /// <summary>
        /// 分录序列
        /// </summary>
        public int SubSeq { get; set; }

        /// <summary>
        /// 源单分录号
        /// </summary>
        public int SourceRowSeq { get; set; }

        /// <summary>
        /// 数量序列
        /// </summary>
        public string SeqForQty { get; set; }
        /// <summary>
        /// 直接现金流量项目
        /// </summary>
        public int CashFlowItem { get; set; }
        /// <summary>
        /// 间接现金流量项目
        /// </summary>
        public int CashFlowIndirectItem { get; set; }
        /// <summary>
        /// 来源业务单号（BusNo）不重载ToString
        /// </summary>
        public string BusNo { get; set; }

        /// <summary>
        /// Passed through unchanged to the entry's template-info property.
        /// </summary>
        public string VchTemplateInfo { get; set; }
    }
}
