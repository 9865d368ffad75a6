/*
 * Typed view over one outbound cost check entry row in T_HS_OUTACCTGCHECKENTRY, the element type
 * of AcctgCheckResult's CheckEntry collection. The static constructor builds a DynamicObjectType
 * with no base type and registers twelve simple properties, each with a column alias. Every
 * instance property then reads or writes DataEntity through the matching DynamicProperty. Equality
 * and hashing go by Description alone, compared without regard to case, so entries can be matched
 * against each other or against an AcctgErrorInfo with the same text.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using System;

namespace IxbeNo.FIN.Core.OrmEntity
{
///<summary>出库成本核对费用值</summary>
public class CheckEntry: DynamicObjectView{

        /// <summary>
        /// 获取 元数据数据类型对象
        /// </summary>
        public new static readonly DynamicObjectType CheckEntityType;
        /// <summary>
        /// 获取 DetailId属性的元数据
        /// </summary>
        public static readonly DynamicProperty FDetailIdProperty;
        /// <summary>
        /// These DynamicProperty fields are assigned once in the static constructor and shared by
        /// all instances; each getter and setter below uses exactly one of them.
        /// </summary>
        public static readonly DynamicProperty FEntryIdProperty;
        public static readonly DynamicProperty FPROCESSENTRYIDProperty;
        public static readonly DynamicProperty FBILLTYPEProperty;
        public static readonly DynamicProperty FBILLFROMIDProperty;
        public static readonly DynamicProperty FBILLIDProperty;
        public static readonly DynamicProperty FBILLENTRYIDProperty;
        public static readonly DynamicProperty FBILLSEQProperty;
        public static readonly DynamicProperty FBILLNOProperty;
        public static readonly DynamicProperty FSHOWMODEProperty;
        public static readonly DynamicProperty FDESCRIPTIONProperty;
        public static readonly DynamicProperty FHELPMSGProperty;
        /// <summary>
        /// 此静态构造函数为类型自动绑定元数据模型
        /// </summary>
        static CheckEntry()
        {
            // Unlike AcctgCheckResult, this type is created with a null base type, so it does not
            // derive from IdView.IdViewType and its properties are only those registered below.
            DynamicObjectType dynamicObjectType = new DynamicObjectType("CheckEntry",
                null, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute { Alias = "T_HS_OUTACCTGCHECKENTRY"});
            CheckEntityType = dynamicObjectType;
            // DetailId is the only property here registered with SimplePropertyAttribute(true),
            // matching how AcctgCheckResult registers its EntryId.
            FDetailIdProperty = CheckEntityType.RegisterSimpleProperty("DetailId", typeof(long), null, false,
                new SimplePropertyAttribute(true) { Alias = "FDETAILID" });
            FEntryIdProperty = CheckEntityType.RegisterSimpleProperty("EntryId", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FEntryId" });
            // The type registered for each property must match the cast in its getter, since each
            // getter unboxes the stored value directly to long or string.
            FPROCESSENTRYIDProperty = CheckEntityType.RegisterSimpleProperty("PROCESSENTRYID", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FPROCESSENTRYID" });
            FBILLTYPEProperty = CheckEntityType.RegisterSimpleProperty("BILLTYPE", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLTYPE" });
            FBILLFROMIDProperty = CheckEntityType.RegisterSimpleProperty("BILLFROMID", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLFROMID" });
            FBILLIDProperty = CheckEntityType.RegisterSimpleProperty("BILLID", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLID" });
            FBILLENTRYIDProperty = CheckEntityType.RegisterSimpleProperty("BILLENTRYID", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLENTRYID" });
            FBILLSEQProperty = CheckEntityType.RegisterSimpleProperty("BILLSEQ", typeof(long), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLSEQ" });
            FBILLNOProperty = CheckEntityType.RegisterSimpleProperty("BILLNO", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FBILLNO" });
            FSHOWMODEProperty = CheckEntityType.RegisterSimpleProperty("SHOWMODE", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FSHOWMODE" });
            FDESCRIPTIONProperty = CheckEntityType.RegisterSimpleProperty("DESCRIPTION", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FDESCRIPTION" });
            FHELPMSGProperty = CheckEntityType.RegisterSimpleProperty("HELPMSG", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FHELPMSG" });
        }
        /// <summary>
        /// The implicit conversion below is a null-tolerant shortcut for this constructor.
        /// </summary>
        public CheckEntry(DynamicObject obj) : base(obj)
        {
        }
        /// <summary>
        /// 创建一个数据实体对象
        /// </summary>
        public static DynamicObject CreateInstance()
        {
            // Creates an empty row of CheckEntityType, the same element type that
            // AcctgCheckResult's CheckEntry collection holds.
            return new DynamicObject(CheckEntityType);
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator CheckEntry(DynamicObject obj)
        {
            // Null converts to null; any other DynamicObject gets a new wrapper each time.
            return obj is null ? null : new CheckEntry(obj);
        }
        /// <summary>
        /// 获取或设置 分录内码的实际值
        /// </summary>
        public new long EntryId
        {
            // Unlike AcctgCheckResult, these setters call DynamicProperty.SetValue directly rather
            // than the base SetValue overload that also takes a column name.
            get { return (long)FEntryIdProperty.GetValue(this.DataEntity) ; }
            set { FEntryIdProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 成本内码的实际值
        /// </summary>
        public long DetailId
        {
            get { return (long)FDetailIdProperty.GetValue(this.DataEntity) ; }
            set { FDetailIdProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 费用分录内码的实际值
        /// </summary>
        public long ProcessEntryId
        {
            get { return (long)FPROCESSENTRYIDProperty.GetValue(this.DataEntity) ; }
            set { FPROCESSENTRYIDProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 单据类型的实际值
        /// </summary>
        public string BillType
        {
            get { return (string)FBILLTYPEProperty.GetValue(this.DataEntity) ; }
            set { FBILLTYPEProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 单据类型标识的实际值
        /// </summary>
        public string BillFormId
        {
            // Backed by the property registered as BILLFROMID with column FBILLFROMID.
            get { return (string)FBILLFROMIDProperty.GetValue(this.DataEntity) ; }
            set { FBILLFROMIDProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 同单据类型的单据内码的实际值
        /// </summary>
        public long BILLID
        {
            get { return (long)FBILLIDProperty.GetValue(this.DataEntity) ; }
            set { FBILLIDProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 同单据内码的分录内码的实际值
        /// </summary>
        public long BillEntryId
        {
            get { return (long)FBILLENTRYIDProperty.GetValue(this.DataEntity) ; }
            set { FBILLENTRYIDProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 单据分录序号的实际值
        /// </summary>
        public long BillSeq
        {
            // BillSeq is registered as long, not int like AcctgCheckResult.Seq, so the cast here
            // must stay long.
            get { return (long)FBILLSEQProperty.GetValue(this.DataEntity) ; }
            set { FBILLSEQProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 单据编码的实际值
        /// </summary>
        public string BillNo
        {
            get { return (string)FBILLNOProperty.GetValue(this.DataEntity) ; }
            set { FBILLNOProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 获取或设置 显示维度的实际值
        /// </summary>
        public string ShowModel
        {
            get { return (string)FSHOWMODEProperty.GetValue(this.DataEntity) ; }
            set { FSHOWMODEProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 描述的实际值
        /// </summary>
        public string Description
        {
            get { return (string)FDESCRIPTIONProperty.GetValue(this.DataEntity) ; }
            set { FDESCRIPTIONProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 获取或设置 帮助消息的实际值
        /// </summary>
        public string HelpMsg
        {
            get { return (string)FHELPMSGProperty.GetValue(this.DataEntity) ; }
            set { FHELPMSGProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// Matches on Description only, ignoring case with the invariant culture: a CheckEntry
        /// whose Description is "Cost missing" equals another CheckEntry or an AcctgErrorInfo whose
        /// Description is "COST MISSING"; objects of any other type never compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CheckEntry acc)
            {
                return this.Description.Equals(acc.Description, StringComparison.InvariantCultureIgnoreCase);
            }
            else if (obj is AcctgErrorInfo acctgError)
            {
                return this.Description.Equals(acctgError.Description, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashes Description with the same invariant case-insensitive comparer that Equals
            // uses, so equal entries hash alike and HashSet or Distinct keep only one CheckEntry
            // per description regardless of case.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.Description);
        }
    }
}
