using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 批号捡货插件抽象类
    /// </summary>
    [Description("无源单单条批号捡货插件抽象类")]
    public abstract class AbstractSinglePickPlugIn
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
        public Entity Entity { get; set; }
        /// <summary>
        /// 关键字段信息
        /// </summary>
        public LotPickPivotalField PivotalField { get; set; }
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
        /// 捡货时考虑实际库存的设置
        /// </summary>
        public string ConsiderPickingByStock { get; set; }
        /// <summary>
        /// 当前插件 开始捡货时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual bool BeforePicking(BeforePickingArgs e)
        {
            // Returning false from an override is the hook's way to signal that picking should not
            // proceed; the default always allows it.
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
            // Default false: single-row picking with no source bill still depends on the system
            // parameters unless a subclass opts in.
            return false;
        }
        /// <summary>
        /// 拼接捡货SQL语句
        /// </summary>
        public virtual string RegexGetInvDataSql(string sql, List<SqlParam> paras)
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
        /// <param name="invDatas"></param>
        public virtual void RegexUseableInvData(DataTable invDatas)
        {
        }

        /// <summary>
        /// Same contract as the multi-row plug-in: false keeps strict matching of reserve link data
        /// on the chosen stock row.
        /// </summary>
        public virtual bool NeedWeakReserveLinkData(string oriReserveDemandFormId, string sourceFormId, DataTable dtbInv)
        {
            // Default is strict matching; a subclass returns true only for the form pairs that
            // allow a loose link.
            return false;
        }

        /// <summary>
        /// 重组分录行捡货排序的条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string RegexSinglePickSortString(RegexCurRowPickSortStringArgs e)
        {
            // Default returns the incoming sort string unchanged, so the built-in order such as
            // first-in-first-out stays in force.
            return e.SortString;
        }
        /// <summary>
        /// 重组分录行捡货过滤的条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string RegexSinglePickFilterString(RegexSinglePickFilterStringArgs e)
        {
            // Default returns the filter unchanged; an override that adds values should add
            // matching entries to e.Paras instead of embedding literals.
            return e.FilterString;
        }


        /// <summary>
        /// 根据当前分录行的数量信息，组合最终符合条件的可用库存行
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual DataRow[] RegexSelectResultByCurRowData(RegexSelectResultByCurRowDataArgs e)
        {
            // Default keeps the rows already selected; an override may narrow them by the row's
            // quantity.
            return e.SelResults;
        }

        /// <summary>
        /// 捡货完成事件，捡货业务完成之后，可回写自定义字段
        /// </summary>
        public virtual void AfterSinglePicking(IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs.AfterSinglePickingArgs arg)
        {
        }



    }
}
