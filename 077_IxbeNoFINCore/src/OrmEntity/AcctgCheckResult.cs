/*
 * Typed view over an outbound cost check result row in T_HS_OUTACCTGCHECK, built on IdView. The
 * static constructor builds the DynamicObjectType once, derived from IdView.IdViewType, and
 * registers the row's simple properties and a CheckEntry child collection. Each property on the
 * class then reads or writes through those registered DynamicProperty objects against DataEntity.
 * CreateInstance makes an empty row of this type, the implicit conversion wraps an existing
 * DynamicObject, and CheckResult turns the stored result text into an OutAcctgCheckResult value.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.Core;
using System;

namespace IxbeNo.FIN.Core.OrmEntity
{
///<summary>出库成本核对结果值</summary>
[Serializable]
public class AcctgCheckResult: IdView{

        /// <summary>
        /// 获取 元数据数据类型对象
        /// </summary>
        public new static readonly DynamicObjectType AcctgCheckResultType;
        /// <summary>
        /// 获取 EntryId属性的元数据
        /// </summary>
        public static readonly DynamicProperty FEntryIdProperty;
        public static readonly DynamicProperty FSeqProperty;
        public static readonly DynamicProperty FBillCheckItemProperty;
        public static readonly DynamicProperty FBillCheckResultProperty;
        public static readonly DynamicProperty FCheckIdProperty;
        public static readonly DynamicProperty CheckEntryListProperty;
        /// <summary>
        /// Cached wrapper for the CheckEntry collection, created on first access to CheckEntryList.
        /// </summary>
        private DynamicObjectViewCollection<CheckEntry> _CheckEntryList;
        /// <summary>
        /// 此静态构造函数为类型自动绑定元数据模型
        /// </summary>
        static AcctgCheckResult()
        {
            // The type derives from IdView.IdViewType; AcctgId below reads and writes through the
            // inherited IdProperty rather than a property registered here.
            DynamicObjectType dynamicObjectType = new DynamicObjectType("AcctgCheckResult",
                IdView.IdViewType, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute { Alias = "T_HS_OUTACCTGCHECK"});
            AcctgCheckResultType = dynamicObjectType;
            FEntryIdProperty = AcctgCheckResultType.RegisterSimpleProperty("EntryId", typeof(long), null, false,
                new SimplePropertyAttribute(true) { Alias = "FEntryId" });
            FSeqProperty = AcctgCheckResultType.RegisterSimpleProperty("Seq", typeof(int), null, false,
                new SimplePropertyAttribute() { Alias = "FSEQ" });
            FBillCheckItemProperty = AcctgCheckResultType.RegisterSimpleProperty("BILLCHECKITEM", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLCHECKITEM" });
            FBillCheckResultProperty = AcctgCheckResultType.RegisterSimpleProperty("BILLCHECKRESULT", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLCHECKRESULT" });
            FCheckIdProperty = AcctgCheckResultType.RegisterSimpleProperty("CHECKID", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FCHECKID" });
            // Reading CheckEntry.CheckEntityType here runs CheckEntry's static constructor first,
            // so the child type is fully registered before it becomes the element type of the
            // CheckEntry collection.
            CheckEntryListProperty = AcctgCheckResultType.RegisterCollectionProperty("CheckEntry", CheckEntry.CheckEntityType, null, new object[0]);
        }
        /// <summary>
        /// 创建一个数据实体对象
        /// </summary>
        public static DynamicObject CreateInstance()
        {
            return new DynamicObject(AcctgCheckResultType);
        }
        /// <summary>
        /// 动态对象实例化出来的临时数据实体
        /// </summary>
        /// <param name="obj"></param>
        public AcctgCheckResult(DynamicObject obj) : base(obj)
        {
        }
        /// <summary>
        /// 二次开发临时数据实体
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dataEntity"></param>
        public AcctgCheckResult(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator AcctgCheckResult(DynamicObject obj)
        {
            // A null DynamicObject converts to null; any other yields a new wrapper, so two
            // conversions of the same object give two distinct AcctgCheckResult instances.
            return obj is null ? null : new AcctgCheckResult(obj);
        }
        /// <summary>
        /// 获取或设置 分录内码的实际值
        /// </summary>
        public new long EntryId
        {
            // Hides the base member of the same name and maps to the FEntryId column registered
            // above.
            get { return (long)FEntryIdProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(FEntryIdProperty, "FENTRYID", this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 核算项目内码的实际值
        /// </summary>
        public long AcctgId
        {
            // Reads and writes the inherited IdProperty with column FID, not a property registered
            // in this class.
            get { return (long)IdProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(IdProperty, "FID", this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 序号的实际值
        /// </summary>
        public int Seq
        {
            get { return (int)FSeqProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(FSeqProperty, "FSEQ", this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 核对项内码的实际值
        /// </summary>
        public long BillCheckItem
        {
            get { return (long)FBillCheckItemProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(FBillCheckItemProperty, "FBILLCHECKITEM", this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 核对结果的实际值
        /// </summary>
        public string BillCheckResult
        {
            get { return (string)FBillCheckResultProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(FBillCheckResultProperty, "FBILLCHECKRESULT", this.DataEntity, value); }
        }
        public OutAcctgCheckResult CheckResult
        {
            // BillCheckResult holds the result as text, which is parsed with Convert.ToInt64 and
            // cast: "2" gives (OutAcctgCheckResult)2, a null string gives value 0, and non-numeric
            // text throws FormatException.
            get { return (OutAcctgCheckResult)Convert.ToInt64(this.BillCheckResult); }
        }
        /// <summary>
        /// 获取或设置 核对单内码的实际值
        /// </summary>
        public long CheckId
        {
            get { return (long)FCheckIdProperty.GetValue(this.DataEntity) ; }
            set { this.SetValue(FCheckIdProperty, "FCHECKID", this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 费用分录的实际值
        /// </summary>
        public DynamicObjectViewCollection<CheckEntry> CheckEntryList
        {
            get {
                // Built once from the DynamicObjectCollection held in DataEntity at first access;
                // later calls return the same wrapper.
                if(this._CheckEntryList == null)
                {
                    this._CheckEntryList = new DynamicObjectViewCollection<CheckEntry>((DynamicObjectCollection)CheckEntryListProperty.GetValue(this.DataEntity));
                }
                return this._CheckEntryList;
            }
        }
    }
}
