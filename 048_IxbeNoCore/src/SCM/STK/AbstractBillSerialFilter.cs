using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 出入库单据业务关联序列号内置类型
    /// 以一种类型(出入库单据类型 + 业务单据类型)定义出入库关联序列号的扩展规则
    /// 作用范围:出入库单据序列号的选择
    /// </summary>
    public abstract class AbstractBillSerialFilter
    {
        /// <summary>
        /// 出入库单据界面
        /// </summary>
        public IBillView BillView { get; set; }

        /// <summary>
        /// 出入库单据序列号分录元数据
        /// </summary>
        public SNSubEntryEntity SNEntity { get; set; }

        /// <summary>
        /// 是否可以添加新的父行
        /// </summary>
        /// <param name="serial">序列号对象</param>
        /// <param name="serialNumber">序列号编码</param>
        /// <returns></returns>
        public virtual bool CanAppendNewParEntry(SimpleSerialSnap serial, string serialNumber)
        {
            // Only a bill opened in add-new or view status may take a new parent row; every other
            // status returns false. Derived filters can widen or narrow this by overriding.
            var res = true;
            //新增或查看状态，可以添加新的父行
            if (BillView.OpenParameter.Status == OperationStatus.ADDNEW ||
                BillView.OpenParameter.Status == OperationStatus.VIEW)
            {
                // The serial and serialNumber arguments are not consulted here, so the base rule
                // depends on the view status alone.
                res = true;
            }
            else
            {
                //其他状态,不可以添加新的父行
                res = false;
            }
            // BillView must be set before this call, since the status is read from its
            // OpenParameter.
            return res;
        }

        /// <summary>
        /// 是否和业务行的组织一致
        /// </summary>
        /// <returns></returns>
        public virtual bool MatchSrcOrg()
        {
            //默认验证
            return true;
        }

        /// <summary>
        /// 序列号匹配是否可用
        /// </summary>
        /// <param name="parData">数据</param>
        /// <param name="serial">序列号对象</param>
        /// <param name="serialNumber">序列号编码</param>
        /// <param name="showMessage">是否提示</param>
        /// <returns></returns>
        public virtual bool IsSerialCanUse(DynamicObject parData, SimpleSerialSnap serial, string serialNumber, bool showMessage)
        {
            // The base rule accepts every serial and never shows a message, so any rejection has
            // to come from an override.
            return true;
        }

        /// <summary>
        /// 对序列号信息列表进行额外的过滤
        /// </summary>
        public virtual void FilterCanSelectSerials(List<SimpleSerialSnap> serials)
        {
        }

        /// <summary>
        /// 序列号扫描录入时，匹配组织
        /// </summary>
        /// <param name="defaultOrgFielKay"></param>
        /// <returns></returns>
        public virtual string GetSerialScanUseOrgFieldKey(string defaultOrgFielKay)
        {
            // The default key is passed through unchanged, so scan input matches on the same
            // organization field the caller already uses.
            return defaultOrgFielKay;
        }

        /// <summary>
        /// 序列号基础资料F7返回时，单据体序列号录入行过滤条件
        /// </summary>
        /// <param name="parData"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual string GetSerialBaseDataF8Filter(DynamicObject parData, string filter)
        {
            // The incoming filter is returned as is; overrides that add conditions should combine
            // with it rather than replace it.
            return filter;
        }

        /// <summary>
        /// 序列号匹配校验产品单据：只匹配当前出入库单据行
        /// </summary>
        /// <param name="curIndex">当前行index</param>
        /// <param name="matchType">业务单据类型MO,SO等等</param>
        /// <returns>只匹配当前出入库单据行</returns>
        public virtual bool OnlyMatchCurParentRow(int curIndex, string matchType)
        {
            // False by default, so serial matching is not limited to the current row of the in/out
            // bill.
            return false;
        }

        /// <summary>
        /// 序列号所属单据状态为B的单据能否编辑修改序列号
        /// </summary>
        /// <param name="parData"></param>
        /// <returns></returns>
        public virtual bool CanBStatusBillEditSerial(DynamicObject parData)
        {
            // False by default, so the base rule never allows serial edits on a bill whose status
            // is B.
            return false;
        }

        /// <summary>
        /// 在当前过滤条件基础上，对其进行附加条件过滤
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public virtual string ApplyExtFilter(string sql, List<SqlParam> paras)
        {
            // The SQL is returned untouched and paras is not added to; an override that adds
            // placeholders must also add the matching SqlParam entries.
            return sql;
        }
    }
}
