using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Common.BusinessEntity.STK;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Base for stock-query plug-ins; every hook here returns its input unchanged or just stores
    /// it, so a subclass overrides only the steps it needs to alter.
    /// </summary>
    [Description("获取库存服务插件抽象类")]
    public class AbstractGetInvStockPlugIn
    {
        /// <summary>
        ///     上下文
        /// </summary>
        public Context Ctx { get; set; }

        /// <summary>
        ///     单据类型FormID
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        ///     单据实体
        /// </summary>
        public DynamicObject BillEntity { get; set; }

        /// <summary>
        ///     服务配置
        /// </summary>
        public GetInvStockBusinessServiceMeta ServiceSet { get; set; }

        /// <summary>
        ///     库存集合
        /// </summary>
        public DataTable InvDatas { get; set; }

        /// <summary>
        ///     获取库存表达式
        /// </summary>
        /// <param name="usePLNReserve"></param>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public virtual string RegexGetInvDataSql(bool usePLNReserve, string sql, List<SqlParam> paras)
        {
            // Receives the inventory query and its parameter list; an override may rewrite the SQL
            // or add entries to paras, and the returned string is the SQL used.
            return sql;
        }

        /// <summary>
        ///     获取库存数据后
        /// </summary>
        /// <param name="dtbInvs"></param>
        /// <param name="invDatas"></param>
        public virtual void AfterGetAllData(DataTable dtbInvs, List<STK_Inventory> invDatas)
        {
            // Keeps the fetched table so later hooks such as ApplyExtFilter can consult it; an
            // override that skips this leaves InvDatas unset.
            InvDatas = dtbInvs;
        }

        /// <summary>
        ///     额外数据过滤
        /// </summary>
        public virtual IEnumerable<STK_Inventory> ApplyExtFilter(IEnumerable<STK_Inventory> data,
            GetInvStockDetailArg item)
        {
            // Called per requested detail; returning data unchanged applies no extra filtering.
            return data;
        }
    }
}
