using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 批号捡货插件抽象类
    /// </summary>
    [Description("批号捡货插件抽象类")]
    public abstract class AbstractLotPickPlugIn
    {
        /// <summary>
        /// 当前字段的映射方式
        /// </summary>
        public List<LotPickingFieldSet> FieldSets { get; set; }
        /// <summary>
        /// 单据类型元数据
        /// </summary>
        public BusinessInfo BillInfo { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Ctx { get; set; }
        /// <summary>
        /// 单据元素
        /// </summary>
        public Entity Entity{ get; set; }
        /// <summary>
        /// 关键字段信息
        /// </summary>
        public LotPickPivotalField PivotalField { get; set; }
        /// <summary>
        /// 关键字段信息
        /// </summary>
        public string LinkEntityKey { get; set; }
        /// <summary>
        /// 关键字段信息
        /// </summary>
        public string LinkControlField { get; set; }
        /// <summary>
        /// 需求数量、需求基本单位数量
        /// </summary>
        public string BaseDemandQtyField { get; set; }
        /// <summary>
        /// 捡货状态(用于标记捡货占位数是否分配成功)
        /// </summary>
        public string PickRetFlagField { get; set; }
        /// <summary>
        /// 库存占位时追加的排序规则，例如：先入先出，先到期先用
        /// </summary>
        public string PickSortRule { get; set; }
        /// <summary>
        /// 库存占位时追加的排序规则，例如：先入先出，先到期先用
        /// </summary>
        public List<LotPinkingSortField> SortFields { get; set; }

        /// <summary>
        /// 是否总是执行捡货
        /// false:(默认值)由捡货参数决定(当捡货参数勾选'捡货时是否考虑实际库存')时执行捡货
        /// true：总是执行捡货
        /// 在特殊场景下总是执行捡货,例如逆向发货模式下的转换驱动捡货
        /// </summary>
        public bool AlwaysDoPicking { get; set; }

        /// <summary>
        /// Reserve use objects passed to the picking run; nothing in this base class reads them, so
        /// their meaning comes from the caller and subclasses.
        /// </summary>
        public List<KeyValue> ReserveUseObjList { get; set; }

        /// <summary>
        /// 捡货时考虑实际库存的设置
        /// </summary>
        public string ConsiderPickingByStock { get; set; }
        /// <summary>
        /// 当前插件 开始捡货时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual bool BeforePicking(BeforePickingArgs e)
        {
            // 把库存可用量这个虚拟字段预先计算好
            // 例如，库存可用量=即时库存-锁库，直接在SQL语句算好，需要转换计算的字段也可以算好

            return true;
        }

        /// <summary>
        /// 在没有系统参数的设置下是否执行捡货
        /// 这个方法是方便给个特殊的业务单据单独实现设定,这样减少所有捡货用例的系统参数设定工作量,方便所有用例无需设定系统参数就可以正常使用捡货功能
        /// 减少捡货的系统参数检查业务校验
        /// </summary>
        /// <returns></returns>
        public virtual bool DoPickWhenNoSysSet()
        {
            // Default false means picking is governed by system parameters; a subclass returns
            // true to pick for its bill type without any parameter being set.
            return false;
        }
        /// <summary>
        /// 拼接捡货SQL语句
        /// </summary>
        public virtual string RegexGetInvDataSql(string sql, List<SqlParam>paras)
        {
            //如果报错，可能在调用中使用了捡货接口，但未设置相关的启用项
            //这里的方法不能被调用时，请按以下顺序检查设置
            //1、在调用前使用提供的接口querysql或者getinvdata进行了相关参数设定
            //2、报错栈中调用了实现类方法，更换其他的捡货接口
            return sql;
        }
        /// <summary>
        /// 过滤可用库存SQL执行后得到的可用库存数据
        /// </summary>
        /// <param name="dctinvDatas"></param>
        public virtual void RegexUseableInvData(Dictionary<long, DataTable> dctinvDatas)
        {
        }
        /// <summary>
        /// 对拿到的所有物料的可用库存数据进行再处理（比如转化单位换算等场景，可以选择重写此方法）
        /// 然后在各物料的捡货流程获取当前物料捡货数据的时候会对这些数据进行必要的重写筛选
        /// 而如果是与物料无关的筛选，需要在重写RegexUseableInvData方法中获取
        /// </summary>
        /// <param name="allMatInvDatas"></param>
        public virtual void RegexAllMatUseableInvData(Dictionary<long, DataTable> allMatInvDatas)
        {
        }

        /// <summary>
        /// 当可用库存能满足需求量的情况下加载到特定的可用库存行的时候是否需要弱校验可用库存行匹配的关联数据
        /// </summary>
        /// <param name="oriReserveDemandFormId"></param>
        /// <param name="sourceFormId"></param>
        /// <param name="dtbInv"></param>
        /// <returns></returns>
        public virtual bool NeedWeakReserveLinkData(string oriReserveDemandFormId, string sourceFormId, DataTable dtbInv)
        {
            // Default false: when stock covers demand, the reserve link data on the stock row is
            // matched strictly, not weakly.
            return false;
        }
        /// <summary>
        /// 重组分录行捡货排序的条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string RegexCurRowPickSortString(RegexCurRowPickSortStringArgs e)
        {
            // Default passes the sort string through unchanged; an override must return a full
            // sort clause, not append to an empty one.
            return e.SortString;
        }
        /// <summary>
        /// 重组分录行捡货过滤的条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string RegexCurRowPickFilterString(RegexCurRowPickFilterStringArgs e)
        {
            // Default passes the filter through unchanged; an override that returns an empty
            // string drops all row filtering built from the bill.
            return e.FilterString;
        }
        /// <summary>
        /// 获取当前行的可用库存信息，重组可用库存行
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual void RegexInvDataByCurRowData(RegexInvDataByCurRowDataArgs e)
        {
        }
        /// <summary>
        /// 根据当前分录行的数量信息重新计算捡货数量
        /// </summary>
        /// <param name="e"></param>
        public virtual void RegexPickInfoQty(RegexEntityPickInvRowDataQtyArgs e)
        {
        }
        /// <summary>
        /// 根据当前分录行的数量信息，组合最终符合条件的可用库存行
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual DataRow[] RegexSelectResultByCurRowData(RegexSelectResultByCurRowDataArgs e)
        {
            // Default keeps the rows already chosen; an override may return a subset or a
            // reordered array, and returning null leaves the row with no candidate stock.
            return e.SelResults;
        }

        /// <summary>
        /// 捡货完成事件，捡货业务完成之后，可回写自定义字段
        /// </summary>
        public virtual void AfterPicking(AfterPickingArgs e)
        {
        }



    }
}
