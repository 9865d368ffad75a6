using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Filter values used to choose a sales price list: org, currency, customer dimensions, sales
    /// staff, tax inclusion and bill date. Id fields that are never set stay 0.
    /// </summary>
    [Serializable]
    public class SalePriceFilterArgs
    {
        #region Private Field
        private Int64 _orgId;
        private Int64 _currencyId;
        private Int64 _custId;
        private String _custTypeId;
        private Int64 _custGroupId;
        private Int64 _deptId;
        private Int64 _salegroupId;
        private Int64 _salerId;
        private Int64 _pricelistId;
        private Boolean _includetax;
        private DateTime _billdate;
        private bool _soautomanualprice;
        #endregion

        #region Public Property
        /// <summary>
        /// 价目表
        /// </summary>
        public Int64 PriceListId
        {
            get { return _pricelistId; }
            set { _pricelistId = value; }
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public Int64 OrgId
        {
            get { return _orgId; }
            set { _orgId = value; }
        }
        /// <summary>
        /// 币别
        /// </summary>
        public Int64 CurrencyId
        {
            get { return _currencyId; }
            set { _currencyId = value; }
        }
        /// <summary>
        /// 客户
        /// </summary>
        public Int64 CustId
        {
            get { return _custId; }
            set { _custId = value; }
        }
        /// <summary>
        /// 客户分组
        /// </summary>
        public Int64 CustGroupId
        {
            get { return _custGroupId; }
            set { _custGroupId = value; }
        }
        /// <summary>
        /// 客户类别
        /// </summary>
        public String CustTypeId
        {
            get { return _custTypeId; }
            set { _custTypeId = value; }
        }
        /// <summary>
        /// 销售部门
        /// </summary>
        public Int64 DeptId
        {
            get { return _deptId; }
            set { _deptId = value; }
        }
        /// <summary>
        /// 销售角色
        /// </summary>
        public Int64 SaleGroupId
        {
            get { return _salegroupId; }
            set { _salegroupId = value; }
        }
        /// <summary>
        /// 销售员
        /// </summary>
        public Int64 SalerId
        {
            get { return _salerId; }
            set { _salerId = value; }
        }
        /// <summary>
        /// 含税价格
        /// </summary>
        public Boolean IncludeTax
        {
            get { return _includetax; }
            set { _includetax = value; }
        }
        /// <summary>
        /// 开单日期
        /// </summary>
        public DateTime BillDate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }
        /// <summary>
        /// 销售订单手动取价参数
        /// </summary>
        public bool SOAutoManualPrice
        {
            get { return _soautomanualprice; }
            set { _soautomanualprice = value; }
        }
       
        #endregion
    }

    /// <summary>
    /// Filter values used to choose a purchase price list. Tax inclusion is kept as a string here,
    /// not a bool, so callers must pass the value in the form the filter expects.
    /// </summary>
    [Serializable]
    public class PurPriceFilterArgs
    {
        #region Private Field
        private Int64 _orgId;
        private Int64 _currencyId;
        private Int64 _supMasterId;
        private Int64 _providerId;
        private Int64 _pricelistId;
        private string _priceType;
        private DateTime _billdate;
        private string _isIncludedTax;
        #endregion

        #region Public Property
        /// <summary>
        /// 价目表
        /// </summary>
        public Int64 PriceListId
        {
            get { return _pricelistId; }
            set { _pricelistId = value; }
        }

        /// <summary>
        /// 采购组织
        /// </summary>
        public Int64 OrgId
        {
            get { return _orgId; }
            set { _orgId = value; }
        }
        /// <summary>
        /// 币别
        /// </summary>
        public Int64 CurrencyId
        {
            get { return _currencyId; }
            set { _currencyId = value; }
        }
        /// <summary>
        /// 供应商内码
        /// </summary>
        public Int64 SupMasterId
        {
            get { return _supMasterId; }
            set { _supMasterId = value; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public Int64 ProviderId
        {
            get { return _providerId; }
            set { _providerId = value; }
        }

        /// <summary>
        /// 价格分类
        /// </summary>
        public String PriceType
        {
            get { return _priceType; }
            set { _priceType = value; }
        }

        /// <summary>
        /// 开单日期
        /// </summary>
        public DateTime BillDate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }

        /// <summary>
        /// 是否含税
        /// </summary>
        public String IsIncludedTax
        {
            get { return _isIncludedTax; }
            set { _isIncludedTax = value; }
        }

        #endregion
    }

    /// <summary>
    /// 取价计算参数
    /// </summary>
    [Serializable]
    public class PurPriceArgs
    {
        /// <summary>
        /// Starts as an empty list. The getter below fills it with the current row on first read.
        /// </summary>
        private List<Int32> mergeRows = new List<Int32>();

        /// <summary>
        /// Public fields, not properties, that carry the same entered and unconfigured flags as the
        /// sales arguments, for the purchase pricing path.
        /// </summary>
        public bool IsBaseDataOToBill;
        public bool IsBaseDataTToBill;
        public bool IsAssistantOToBill;
        public bool IsAssistantTToBill;
        public bool IsTextOToBill;
        public bool IsTextTToBill;
        public bool IsBaseDataOUnConfig;
        public bool IsBaseDataTUnConfig;
        public bool IsAssistantOUnConfig;
        public bool IsAssistantTUnConfig;
        public bool IsTextOUnConfig;
        public bool IsTextTUnConfig;

        /// <summary>
        /// 当前行号
        /// </summary>
        public int Row { get; set; }


        /// <summary>
        /// 三行取价 上中下 行号
        /// </summary>
        public List<Int32> MergeRows
        {
            get
            {
                // An empty or null list falls back to just the current row. For example, Row 7
                // with no merge rows reads back as a list holding only 7. The list is built when
                // it is read, so set Row before the first read.
                if (mergeRows == null || mergeRows.Count <= 0)
                {
                    mergeRows = new List<Int32>() { Row };
                }
                return mergeRows;
            }
            set { mergeRows = value; }
        }

        /// <summary>
        /// 取价日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 物料组ID
        /// </summary>
        public long MaterialGroupId { get; set; }

        /// <summary>
        /// 当前表体批量物料组ID 过滤条件
        /// </summary>
        public List<long> MaterialGroupIdLst { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计量单位标识
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 辅助属性标识
        /// </summary>
        public long AuxPropId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary> 
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 取价单据本位币标识
        /// </summary>       
        public long CurrencyId { get; set; }
        /// <summary>
        /// 本位币内码
        /// </summary>
        public long LocalCurrId { get; set; }

        /// <summary>
        /// 采购组织内码
        /// </summary>
        public Int64 PurchaseOrgId { get; set; }

        /// <summary>
        /// 请购组织内码
        /// </summary>
        public long RequireOrgId { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public Int64 SupplierMasterId { get; set; }

        /// <summary>
        /// 参照是否价外税
        /// </summary>
        public bool IsPriceExcludeTax { get; set; }

        /// <summary>
        /// 当前表单
        /// </summary>
        public string CurrentBill { get; set; }

        /// <summary>
        /// B方价格基础资料对应单据上的值        
        /// </summary>
        public Int64 DefBaseDataOId { get; set; }

        /// <summary>
        /// C方价格基础资料对应单据上的值        
        /// </summary>
        public Int64 DefBaseDataTId { get; set; }

        /// <summary>
        /// B方价格中辅助属性对应单据上的值        
        /// </summary>
        public string DefAssistantOId { get; set; }

        /// <summary>
        /// C方价格中辅助属性对应单据上的值        
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// B方价格中文本对应单据上的值        
        /// </summary>
        public string DefTextO { get; set; }

        /// <summary>
        /// C方价格中文本对应单据上的值        
        /// </summary>
        public string DefTextT { get; set; }
    }

    /// <summary>
    /// 取价计算参数，精简结构(只含BOSCore、PUR以及各行业的取价计算使用的字段)
    /// 该结构可直接转换为xml字符串
    /// 避免Sql取价出现Null Reference 错误
    /// </summary>
    [Serializable]
    public struct PurSimplePriceArgs
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public Int64 MaterialMasterId { get; set; }

        /// <summary>
        /// 物料组
        /// </summary>
        public Int64 MaterialGroupId { get; set; }

        /// <summary>
        /// 币别ID
        /// </summary>
        public Int64 CurrencyId { get; set; }

        /// <summary>
        /// 计量单位ID
        /// </summary>
        public long UnitId { get; set; }


        /// <summary>
        ///B  方价格基础资料Id
        /// </summary>
        public long DefBaseDataOId { get; set; }

        /// <summary>
        /// C方价格基础资料Id
        /// </summary>
        public long DefBaseDataTId { get; set; }

        /// <summary>
        /// B方价格辅助属性Id
        /// </summary>
        public string DefAssistantOId { get; set; }

        /// <summary>
        /// C方价格辅助属性Id
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// B方价格文本
        /// </summary>
        public string DefTextO { get; set; }

        /// <summary>
        /// C方价格文本
        /// </summary>
        public string DefTextT { get; set; }
    }

    /// <summary>
    /// 采购取价计算结果
    /// </summary>
    [Serializable]
    public class PurPriceResult
    {
        /// <summary>
        /// 价目表内码
        /// </summary>
        public long PriceListId { get; set; }
        /// <summary>
        /// 采购订单单据映射的采购组织内码
        /// </summary>
        public long BillMapPurOrgId { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public String BillNO { get; set; }
        /// <summary>
        /// 单据分录Id
        /// </summary>
        public long BillRowNO { get; set; }
        /// <summary>
        /// 币种内码
        /// </summary>
        public long CurrencyId { get; set; }
        /// <summary>
        /// 本位币内码
        /// </summary>
        public long LocalCurrId { get; set; }

        /// <summary>
        /// 是否取价目表
        /// </summary>
        public bool IsTakePriceList { get; set; }

        /// <summary>
        /// 至数量
        /// </summary>
        public decimal ToQty { get; set; }

        /// <summary>
        /// 从数量
        /// </summary>
        public decimal FromQty { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 无税单价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxPrice { get; set; }

        /// <summary>
        /// 价格系数
        /// </summary>
        public decimal PriceRatio { get; set; }

        /// <summary>
        /// 缺省价格
        /// </summary>
        public decimal DefaultPrice { get; set; }

        /// <summary>
        /// 价格上限
        /// </summary>
        public decimal UpperPrice { get; set; }

        /// <summary>
        /// 价格下限
        /// </summary>
        public decimal LowerPrice { get; set; }

        /// <summary>
        /// 影响价格的核心属性key
        /// </summary>
        public string CoreFieldKey { get; set; }

        /// <summary>
        /// 适用税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 价格是否含税
        /// </summary>
        public bool IsIncludedTax { get; set; }

        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// B方价格对应基础资料全字段ID
        /// </summary>
        public long DefBaseDataOId { get; set; }

        /// <summary>
        /// C方价格对应基础资料全字段ID
        /// </summary>
        public long DefBaseDataTId { get; set; }

        /// <summary>
        /// B方价格对应辅助属性全字段ID
        /// </summary>
        public string DefAssistantOId { get; set; }

        /// <summary>
        /// C方价格对应辅助属性全字段ID
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// B方价格对应的文本字段ID
        /// </summary>
        public string DefTextO { get; set; }
        /// <summary>
        /// C方价格对应的文本字段
        /// </summary>
        public string DefTextT { get; set; }
        /// <summary>
        /// B方价格
        /// </summary>
        public decimal DefaultPriceO { get; set; }

        /// <summary>
        /// C方价格
        /// </summary>
        public decimal DefaultPriceT { get; set; }


        /// <summary>
        /// 物料在价目表上的明细Id
        /// </summary>
        public long PriLstEntryId { get; set; }

        /// <summary>
        /// 价外税=是
        /// </summary>
        public bool IsPriceExcludeTax = true;
    }
    /// <summary>
    /// 采购取价Sql取价返回结果集合【本质上还是PurPriceResult，只是加入了几个字段】
    /// </summary>
    [Serializable]
    public class PurPriceTempSqlResult : PurPriceResult
    {
        /// <summary>
        /// 物料内码ID
        /// </summary>
        public Int64 MaterialId { get; set; }

        /// <summary>
        /// 物料母版内码
        /// </summary>
        public Int64 MaterialMasterId { get; set; }

        /// <summary>
        /// 物料组内码
        /// </summary>
        public long MaterialGroupId { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public string PriceObject { get; set; }


        /// <summary>
        /// 采购组织内码
        /// </summary>
        public Int64 PurchaseOrgId { get; set; }

        /// <summary>
        /// 货权组织
        /// </summary>
        public Int64 IssueOrgId { get; set; }

        /// <summary>
        /// 请购组织内码
        /// </summary>
        public Int64 RequireOrgId { get; set; }

        /// <summary>
        /// 供应商内码
        /// </summary>
        public Int64 SupplierMasterId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 生效日期从
        /// </summary>
        public DateTime EffectiveDate { get; set; }

        /// <summary>
        /// 至
        /// </summary>
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>
    /// Pairs an aux property id with its value type code, so pricing can tell which aux properties
    /// of a material affect price.
    /// </summary>
    [Serializable]
    public class MaterialAffectPriceAuxProArg
    {
        public long AuxPropertyId;
        public int AuxPropertyValueType;

        /// <summary>
        /// Stores both values as given, with no validation of the id or the type code.
        /// </summary>
        public MaterialAffectPriceAuxProArg(long auxPropertyId, int auxPropertyValueType)
        {
            this.AuxPropertyId = auxPropertyId;
            this.AuxPropertyValueType = auxPropertyValueType;
        }
    }
}
