/*
 * Defines the event data handed to the voucher-generation plug-in callbacks in
 * AbstractBuildVoucherPlugIn. VoucherBaseArgs fixes the context, book, voucher template and source
 * bill ids at construction behind private setters. BuildVoucherArgs adds the source-loading SQL,
 * the split entity keys, the rows, the temp table names and a per-id flag map. NetWorkCtrlArgs
 * adds only a Cancel flag. DataPreFilterArgs does not derive from VoucherBaseArgs; it keeps its
 * own copies of context, book and template and adds an editable pre-filter SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    /// <summary>
    /// 生成凭证参数基类
    /// </summary>
    [Serializable]
    public class VoucherBaseArgs : EventArgs
    {
        /// <summary>
        /// 上下文环境
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 当前引用的凭证模板
        /// </summary>
        public VCHTemplateInfor VCHTemplateInfor { get; private set; }

        /// <summary>
        /// 引用的原始单据Ids
        /// </summary>
        public List<long> SourceBillIds { get; private set; }

        /// <summary>
        /// 账簿信息
        /// </summary>
        public VchSelectBookInfor BookInfo { get; private set; }

        /// <summary>
        /// 生成凭证插件输入参数集构造函数
        /// </summary>
        public VoucherBaseArgs(Context ctx, VchSelectBookInfor bookInfo, VCHTemplateInfor vchTemplateInfor,
            List<long> sourceBillIds)
        {
            this.Context = ctx;
            this.BookInfo = bookInfo;
            this.VCHTemplateInfor = vchTemplateInfor;
            // The list reference is stored as passed, so a plug-in that adds or removes ids is
            // changing the caller's list.
            this.SourceBillIds = sourceBillIds;
        }
    }

    /// <summary>
    /// 生成凭证插件输入参数集
    /// </summary>
    [Serializable]
    public class BuildVoucherArgs : VoucherBaseArgs
    {
        /// <summary>
        /// 加载单据Sql
        /// </summary>
        public string LoadSrcBillSql { get; set; }

        /// <summary>
        /// 拆单单据体标识
        /// </summary>
        public string EntityKeys { get; private set; }

        /// <summary>
        /// 源单分录行
        /// </summary>
        public DynamicObjectCollection Rows { get; set; }

        /// <summary>
        /// 临时表名称list
        /// </summary>
        public List<string> LstCBTempTableName { get; set; }

        /// <summary>
        /// 是否取取当期数据请看BuildVoucherDataServiceParams.StrCondition
        /// </summary>
        public ConcurrentDictionary<long, bool> IsCurrentData { get; set; }

        /// <summary>
        /// 生成凭证插件输入参数集构造函数
        /// </summary>
        public BuildVoucherArgs(Context ctx, VchSelectBookInfor bookInfo, VCHTemplateInfor vchTemplateInfor,
            List<long> sourceBillIds, string strEntityKeys, string loadSrcBillSql)
            : base(ctx, bookInfo, vchTemplateInfor, sourceBillIds)
        {
            // LoadSrcBillSql has a public setter, so a plug-in in BeforeLoadBatchSourceData can
            // replace the SQL after construction; EntityKeys is set only here.
            this.LoadSrcBillSql = loadSrcBillSql;
            this.EntityKeys = strEntityKeys;
            // Both collections are created up front so plug-ins can add to them without null
            // checks. The ConcurrentDictionary maps a long id to a flag and accepts writes from
            // several threads.
            this.IsCurrentData = new ConcurrentDictionary<long, bool>();
            this.LstCBTempTableName = new List<string>();
        }
    }

    /// <summary>
    /// 数据预处理输入参数
    /// </summary>
    [Serializable]
    public class DataPreFilterArgs : EventArgs
    {
        /// <summary>
        /// 上下文环境
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 当前引用的凭证模板
        /// </summary>
        public VCHTemplateInfor VCHTemplateInfor { get; private set; }

        /// <summary>
        /// 账簿信息
        /// </summary>
        public VchSelectBookInfor BookInfo { get; private set; }

        /// <summary>
        /// 数据预处理过滤的Sql
        /// </summary>
        public string PreFilterSql { get; set; }

        /// <summary>
        /// 生成凭证插件输入参数集构造函数
        /// </summary>
        public DataPreFilterArgs(Context ctx, VchSelectBookInfor bookInfo, VCHTemplateInfor vchTemplateInfor,
            string preFilterSql)
        {
            this.Context = ctx;
            this.BookInfo = bookInfo;
            this.VCHTemplateInfor = vchTemplateInfor;
            // PreFilterSql is the only settable member, so a plug-in can rewrite the filter while
            // context, book and template stay as constructed.
            this.PreFilterSql = preFilterSql;
        }
    }

    /// <summary>
    /// 网控检查
    /// 科目使用组织范围可以可以使用此插件进行自定义网控校验
    /// </summary>
    [Serializable]
    public class NetWorkCtrlArgs : VoucherBaseArgs
    {
        /// <summary>
        /// 是否跳过网控检查
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 生成凭证插件输入参数集构造函数
        /// </summary>
        public NetWorkCtrlArgs(Context ctx, VchSelectBookInfor bookInfo, VCHTemplateInfor vchTemplateInfor,
            List<long> sourceBillIds)
            : base(ctx, bookInfo, vchTemplateInfor, sourceBillIds)
        {
        }
    }
}
