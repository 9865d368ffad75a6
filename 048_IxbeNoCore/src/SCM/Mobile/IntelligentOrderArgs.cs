using IxbeNo.Core.SCM.Mobile;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 智能下单传入的参数
    /// </summary>
    [Serializable]
    public class IntelligentOrderArgs
    {
        /// <summary>
        /// 语音识别值
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 语音识别值
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// 是否进行初始化mobcontext
        /// </summary>
        public bool IsInitSalMobContetx { get; set; }

        /// <summary>
        /// 选中的物料id
        /// </summary>
        public long SelectMaterialId { get; set; }

        /// <summary>
        /// 识别内容
        /// </summary>
        public string SearchItem { get; set; }
        /// <summary>
        /// 选中的客户id
        /// </summary>
        public long SelesctCustomerId { get; set; }

        /// <summary>
        /// 是否推荐物料
        /// </summary>
        public bool IsRecommondMaterial { get; set; }

        /// <summary>
        /// 推荐物料错误消息
        /// </summary>
        public string RecommondMaterialMsg { get; set; }

        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }

        /// <summary>
        /// 购物车数量
        /// </summary>
        public decimal CartQty { get; set; }

        /// <summary>
        /// Null unless set. It holds the cart count and button texts for the order confirmation
        /// step.
        /// </summary>
        public OderConfirms OderConfirm { get; set; }

        /// <summary>
        /// Holds a single order line, unlike the list members below.
        /// </summary>
        public OrderInfos OderInfo { get; set; }

        /// <summary>
        /// 物料信息
        /// </summary>
        public List<ObejctInfo> LstMaterialInfos { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public List<Dictionary<string, object>> OrderCartInfos { get; set; }

        /// <summary>
        /// 客户信息
        /// </summary>
        public List<CustInfos> LstCustInfos { get; set; }

        /// <summary>
        /// 重量信息
        /// </summary>
        public Weights WeightInfo { get; set; }

        /// <summary>
        /// Carries no default and is not checked against the length of any list here.
        /// </summary>
        public int Counts { get; set; }
    }

    /// <summary>
    /// 客户或物料信息
    /// </summary>
    public class ObejctInfo
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 内部id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 主数据id
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 用于物料，物料编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 用于物料，最小包装
        /// </summary>
        public long PriceUnit { get; set; }

        /// <summary>
        /// 用于物料，最小包装
        /// </summary>
        public string PriceUniteName { get; set; }

        /// <summary>
        /// 用于物料，销售门市单位
        /// </summary>
        public long SaleUnit { get; set; }

        /// <summary>
        /// 用于物料，销售门市单位
        /// </summary>
        public string SaleUnitName { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 是否put添加
        /// </summary>
        public bool IsShowAdd { get; set; }
        /// <summary>
        /// 找不到商品时，是否显示默认图片
        /// </summary>
        public bool IsShowImage { get; set; }
    }

    /// <summary>
    /// 订单信息
    /// </summary>
    public class OrderInfos
    {
        /// <summary>
        /// 商品id
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string MaterialNumber { get; set; }

        /// <summary>
        /// 商品图片
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 最小包装id
        /// </summary>
        public long PriceUnit { get; set; }

        /// <summary>
        /// 最小包装名称
        /// </summary>
        public string PriceUniteName { get; set; }

        /// <summary>
        /// 最小包装名称
        /// </summary>
        public long SaleUnit { get; set; }

        /// <summary>
        /// 最小包装名称
        /// </summary>
        public string SaleUnitName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public string Cancel { get; set; }

        /// <summary>
        /// 购物车
        /// </summary>
        public string AddCart { get; set; }

        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }
    }

    /// <summary>
    /// 客户下单信息
    /// </summary>
    public class CustInfos
    {
        /// <summary>
        /// 下拉索引
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 客户id
        /// </summary>
        public long CustId { get; set; }

        /// <summary>
        /// 客户id
        /// </summary>
        public string CustNumber { get; set; }

        /// <summary>
        /// /客户名称
        /// </summary>
        public string CustName { get; set; }

    }

    /// <summary>
    /// 下单许可
    /// </summary>
    public class OderConfirms
    {
        /// <summary>
        /// 购物车数量
        /// </summary>
        public decimal CartQty { get; set; }

        /// <summary>
        /// 继续下单按钮
        /// </summary>
        public string ContinueOrder { get; set; }

        /// <summary>
        /// 继续下单按钮
        /// </summary>
        public string GoCart { get; set; }
    }

    /// <summary>
    /// 重量
    /// </summary>
    public class Weights
    {
        /// <summary>
        /// 商品类型(默认POS)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 1号
        /// </summary>
        public double Weightone { get; set; }
        /// <summary>
        /// 当前日期
        /// </summary>
        public double Weighttwo { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public double Weightthree { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public double Weightfour { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public double Weightfive { get; set; }

    }
}
