using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// 智能核销配置参数
    /// </summary>
    [Serializable]
    public class QuickParam
    {

        /// <summary>
        /// 应付认领数据匹配
        /// </summary>
        public List<string> matchFids;

        /// <summary>
        /// 应付认领数据匹配
        /// </summary>
        public List<string> matchFentryids;

        /// <summary>
        /// 单据头基础信息字段
        /// </summary>
        public List<Field> masterField;

        /// <summary>
        /// 单据体基础信息字段
        /// </summary>
        public List<Field> subField;

        /// <summary>
        /// 单据头其他自定义字段
        /// </summary>
        public List<string> customFieldList;

        /// <summary>
        /// 单据体其他自定义字段
        /// </summary>
        public List<string> customsubFieldList;

        /// <summary>
        /// 当前界面表单Id
        /// </summary>
        public string curFormId;

        /// <summary>
        /// 当前精度,单据体字段Key+精度范围
        /// </summary>
        public string suffixs;

        /// <summary>
        /// 临时表名
        /// </summary>
        public string matchTempTable;

        /// <summary>
        /// 金额方向,Credit=贷方，Debit=借方
        /// </summary>
        public string amountDir;

        /// <summary>
        /// 结算组织Id
        /// </summary>
        public string settleOrgId;

        #region 应收单据核销信息表

        /// <summary>
        /// 内部标识
        /// </summary>
        public long h_fid;

        /// <summary>
        /// 匹配类型,1=个人模式；2=企业模式
        /// </summary>
        public string h_fmatchType;

        /// <summary>
        /// 是否启用自动编号,1=是，0=否
        /// </summary>
        public string h_fisOpen;

        /// <summary>
        /// 方案id,参考表：T_FIN_RULESCHEME
        /// </summary>
        public string h_fmatchSchemeID;

        /// <summary>
        /// 结算组织key,存表单字段
        /// </summary>
        public string h_fsettleOrgKey;

        /// <summary>
        /// 付款组织key,存表单字段
        /// </summary>
        public string h_fpayOrgKey;

        /// <summary>
        /// 往来单位key,存表单字段
        /// </summary>
        public string h_fcontactUnitKey;

        /// <summary>
        /// 币别key,存表单字段
        /// </summary>
        public string h_fcurrencyKey;

        /// <summary>
        /// 创建人
        /// </summary>
        public string h_fcreatorID;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime h_fcreateDateTime;

        /// <summary>
        /// 修改人
        /// </summary>
        public string h_fmoditierID;

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime h_fmodifyDate;

        /// <summary>
        /// 过滤方案1 
        /// </summary>
        public string h_ffilterschemeId1;

        /// <summary>
        /// 过滤方案2
        /// </summary>
        public string h_ffilterschemeId2;

        #endregion

        #region 应收单据核销信息分录

        /// <summary>
        /// Matching rows pairing a claim bill with a target bill by form, field and table.
        /// </summary>
        public List<QuickParamEntry> h_entryList;

        #endregion
    }

    /// <summary>
    /// 智能核销配置参数-分录类型
    /// </summary>
    [Serializable]
    public class QuickParamEntry
    {
        /// <summary>
        /// 内部标识
        /// </summary>
        public long e_fentryID;

        /// <summary>
        /// 父表ID
        /// </summary>
        public long e_fid;

        /// <summary>
        /// 序号
        /// </summary>
        public long e_fseq;

        /// <summary>
        /// 应收认领单据FormId
        /// </summary>
        public string e_fformID1;

        /// <summary>
        /// 应收认领单据MasterFieldKey
        /// </summary>
        public string e_fieldKey1;

        /// <summary>
        /// 应收认领单据分录表名
        /// </summary>
        public string e_tableName1;

        /// <summary>
        /// 匹配单据FormId
        /// </summary>
        public string e_fformID2;

        /// <summary>
        /// 单据MasterFieldKey
        /// </summary>
        public string e_fieldKey2;

        /// <summary>
        /// 单据分录表名
        /// </summary>
        public string e_tableName2;

        /// <summary>
        /// 是否启用,1=是,0=否
        /// </summary>
        public string e_fisEnable;
    }
}
