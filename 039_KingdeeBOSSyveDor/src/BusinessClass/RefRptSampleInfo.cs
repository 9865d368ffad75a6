/*
 * Parses and rebuilds a pipe-separated reference to a report sample. The constructor splits the
 * text into exactly seven named fields, and ToString joins them back in the same order.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class RefRptSampleInfo
    {
        public RefRptSampleInfo(string rptSampleInfo)
        {
            // Split keeps empty parts, so "||||||" yields seven empty fields and is accepted,
            // while "A|B|C" yields three and throws KDException. Any field that contains '|' would
            // change the count, so no value may contain the separator.
            string[] lstRptSampleInfo = rptSampleInfo.Split('|');
            if (lstRptSampleInfo.Length != 7)
            {
                throw new KDException("", ResManager.LoadKDString("引用报表模板信息格式错误。", "002410000005226", SubSystemType.SoldeRel));
            }
            RptNumber = lstRptSampleInfo[0];
            RptType = lstRptSampleInfo[1];
            AcctSystemNumber = lstRptSampleInfo[2];
            OrgNumber = lstRptSampleInfo[3];
            ScopeTypeNumber = lstRptSampleInfo[4];
            ScopeNumber = lstRptSampleInfo[5];
            ProfitCenterNumber = lstRptSampleInfo[6];

        }

        /// <summary>
        /// 获取引用报表信息，按格式：报表分录编码|报表类型（个报 合并）|核算体系|核算组织编码|范围类型|范围（核算组织或利润中心）|利润中心
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The field order matches the constructor's indexes 0 to 6, so parsing the output of
            // ToString gives back the same field values.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}", RptNumber, RptType, AcctSystemNumber, OrgNumber, ScopeTypeNumber, ScopeNumber, ProfitCenterNumber);
        }

        /// <summary>
        /// 报表
        /// </summary>
        public string RptNumber { set; get; }
        /// <summary>
        /// 报表类型 （个别|合并）
        /// </summary>
        public string RptType { set; get; }
        /// <summary>
        /// 核算体系Number
        /// </summary>
        public string AcctSystemNumber { set; get; }
        /// <summary>
        /// 核算组织Number
        /// </summary>
        public string OrgNumber { set; get; }

        /// <summary>
        /// 范围类型编码
        /// </summary>
        public string ScopeTypeNumber { set; get; }
        /// <summary>
        /// 范围（核算组织或者利润中心）
        /// </summary>
        public string ScopeNumber { set; get; }

        /// <summary>
        /// 利润中心Number
        /// </summary>
        public string ProfitCenterNumber { set; get; }

    }
}
