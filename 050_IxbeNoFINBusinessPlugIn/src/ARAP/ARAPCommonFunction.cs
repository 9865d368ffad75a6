/*
 * Maps a department, salesperson or buyer ID from one organization to the matching record in
 * another organization by querying base data through BaseFunction.GetBasePerpty, and also writes
 * operation log entries. The department lookups go through the department master ID. The
 * salesperson and buyer lookups follow a chain: role record, then its staff, then the staff's
 * employee info ID, then every staff row for that employee, then back to a role record in the
 * target organization. Every lookup returns 0 when any step finds no row, so callers must treat 0
 * as no match. The methods share no state and need no call order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Log;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 应收应付通用公式
    /// </summary>
    public static class ARAPCommonFunction
    {
        /// <summary>
        /// 根据组织获取当前组织下的销售部门
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lngOrg"></param>
        /// <param name="lngSaleDept"></param>
        /// <returns></returns>
        public static long GetSaleDeptByOrg(Context ctx, long lngOrg, long lngSaleDept)
        {
            // Stays 0 unless both lookups succeed, so 0 is the not-found result.
            long lsaleDeptId = 0;
            // First step: read the master ID of the given department, which links the copies of
            // one department across organizations. Only the first returned row is used.
            DynamicObject orrDeptnop = BaseFunction.GetBasePerpty(ctx, "BD_Department", "FMASTERID", string.Format(" FFORBIDSTATUS='A' and FDEPTID={0} ", lngSaleDept)).FirstOrDefault();
            if (orrDeptnop != null)
            {
                // Second step: find the department in lngOrg that has the same master ID. Example:
                // department 101 with master 500 and target org 2 gives the FDEPTID of the org-2
                // row whose FMASTERID is 500, if that row has FFORBIDSTATUS 'A'.
                orrDeptnop = BaseFunction.GetBasePerpty(ctx, "BD_Department", "FDEPTID", string.Format(" FFORBIDSTATUS='A' and FUSEORGID={0} and FMASTERID={1} ", lngOrg, orrDeptnop["FMASTERID"])).FirstOrDefault();
                if (orrDeptnop != null)
                {
                    lsaleDeptId = Convert.ToInt64(orrDeptnop["FDEPTID"]);
                }
            }
            return lsaleDeptId;
        }
        /// <summary>
        /// 根据组织获取当前组织下的销售员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lngOrg"></param>
        /// <param name="lngSaler"></param>
        /// <param name="lngDept">销售部门ID</param>
        /// <param name="lngOpeGroupId">销售组ID</param>
        /// <returns></returns>
        public static long GetSalerByOrg(Context ctx, long lngOrg, long lngSaler, long lngDept, long lngOpeGroupId)
        {
            // Returns 0 when any step below finds no row.
            long lsalerId = 0;
            // Start from salesperson record lngSaler and read its staff ID from FSTAFFID1. The
            // record must also have FFORBIDDENSTATUS '0'.
            DynamicObject orrSalernop = BaseFunction.GetBasePerpty(ctx, "BD_Saler", "FSTAFFID1", string.Format(" FFORBIDSTATUS='A' and FFORBIDDENSTATUS = '0' and FID={0} ", lngSaler)).FirstOrDefault();
            if (orrSalernop != null)
            {
                // Map that staff ID to the employee info ID, which ties together the staff rows of
                // one person.
                orrSalernop = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FEMPINFOID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID={0} ", orrSalernop["FSTAFFID1"])).FirstOrDefault();
                if (orrSalernop != null)
                {
                    // Loads the staff form metadata only to read its StrategyType. That value
                    // decides whether the staff query below is limited to lngOrg.
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BD_NEWSTAFF", true);
                    long strategytype = meta.BusinessInfo.GetForm().StrategyType;
                    //不隔离
                    DynamicObjectCollection priSalersColl = null;
                    // With StrategyType 1, staff rows for the employee are collected from every
                    // use organization. Any other value keeps only rows whose FUSEORGID is lngOrg.
                    if (strategytype == 1)
                    {
                        priSalersColl = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FSTAFFID", string.Format(" FFORBIDSTATUS='A'  and FEMPINFOID={0}  ", orrSalernop["FEMPINFOID"]));
                    }
                    else
                    {
                        priSalersColl = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FSTAFFID", string.Format(" FFORBIDSTATUS='A' and FUSEORGID={0} and FEMPINFOID={1}  ", lngOrg, orrSalernop["FEMPINFOID"]));
                    }
                    // With no staff rows the method returns 0. This guard also keeps the IN list
                    // below from being empty.
                    if (priSalersColl != null && priSalersColl.Count > 0)
                    {
                        // Staff IDs are joined into a comma list for the IN clause. For example,
                        // staff 11 and 12 give "FSTAFFID in (11,12)".
                        List<string> lstStaffG = new List<string>();
                        foreach (var priitem in priSalersColl)
                        {
                            lstStaffG.Add(Convert.ToString(priitem["FSTAFFID"]));
                        }
                        // Tightest match first: a salesperson for one of these staff in lngOrg
                        // with the given department and operator group.
                        orrSalernop = BaseFunction.GetBasePerpty(ctx, "BD_Saler", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} and FDEPTID={2} and FOPERATORGROUPID={3} ", string.Join(",", lstStaffG), lngOrg, lngDept, lngOpeGroupId)).FirstOrDefault();
                        if (orrSalernop != null)
                        {
                            lsalerId = Convert.ToInt64(orrSalernop["FID"]);
                        }
                        else
                        {
                            // First fallback: drops the operator group condition and keeps
                            // organization and department.
                            orrSalernop = BaseFunction.GetBasePerpty(ctx, "BD_Saler", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} and FDEPTID={2} ", string.Join(",", lstStaffG), lngOrg, lngDept)).FirstOrDefault();
                            if (orrSalernop != null)
                            {
                                lsalerId = Convert.ToInt64(orrSalernop["FID"]);
                            }
                            else
                            {
                                // Last fallback keeps only the organization. If this also finds
                                // nothing, the result stays 0.
                                orrSalernop = BaseFunction.GetBasePerpty(ctx, "BD_Saler", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} ", string.Join(",", lstStaffG), lngOrg)).FirstOrDefault();
                                if (orrSalernop != null)
                                {
                                    lsalerId = Convert.ToInt64(orrSalernop["FID"]);
                                }
                            }
                        }
                    }
                }
            }
            return lsalerId;
        }
        /// <summary>
        /// 根据组织获取当前组织下的采购部门
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lngOrg"></param>
        /// <param name="lngPurDept"></param>
        /// <returns></returns>
        public static long GetPurDeptByOrg(Context ctx, long lngOrg, long lngPurDept)
        {
            // Same two-step master ID mapping as GetSaleDeptByOrg, applied to a purchase
            // department. It returns 0 when either the source department or its lngOrg counterpart
            // is not found.
            long lpurDeptId = 0;
            DynamicObject orrDeptnop = BaseFunction.GetBasePerpty(ctx, "BD_Department", "FMASTERID", string.Format(" FFORBIDSTATUS='A' and FDEPTID={0} ", lngPurDept)).FirstOrDefault();
            if (orrDeptnop != null)
            {
                orrDeptnop = BaseFunction.GetBasePerpty(ctx, "BD_Department", "FDEPTID", string.Format(" FFORBIDSTATUS='A' and FUSEORGID={0} and FMASTERID={1} ", lngOrg, orrDeptnop["FMASTERID"])).FirstOrDefault();
                if (orrDeptnop != null)
                {
                    lpurDeptId = Convert.ToInt64(orrDeptnop["FDEPTID"]);
                }
            }
            return lpurDeptId;
        }
        /// <summary>
        /// 根据组织获取当前组织下的采购员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lngOrg"></param>
        /// <param name="lngPurr"></param>
        /// <param name="lngDept"></param>
        /// <param name="lngOpeGroupId"></param>
        /// <returns></returns>
        public static long GetPurrByOrg(Context ctx, long lngOrg, long lngPurr, long lngDept, long lngOpeGroupId)
        {
            // Same chain as GetSalerByOrg but starting from BD_BUYER. Here the buyer must have
            // FISUSE '1', and its staff ID is read from FSTAFFID instead of FSTAFFID1.
            long lpurrId = 0;
            DynamicObject orrPnop = BaseFunction.GetBasePerpty(ctx, "BD_BUYER", "FSTAFFID", string.Format(" FFORBIDSTATUS='A' and  FISUSE = '1' and FID={0} ", lngPurr)).FirstOrDefault();
            if (orrPnop != null)
            {
                orrPnop = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FEMPINFOID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID={0} ", orrPnop["FSTAFFID"])).FirstOrDefault();
                if (orrPnop != null)
                {
                    // As in the salesperson search, StrategyType 1 gathers the employee's staff
                    // rows from all organizations, and any other value limits them to lngOrg.
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BD_NEWSTAFF", true);
                    long strategytype = meta.BusinessInfo.GetForm().StrategyType;
                    //不隔离
                    DynamicObjectCollection priSalersColl = null;
                    if (strategytype == 1)
                    {
                        priSalersColl = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FSTAFFID", string.Format(" FFORBIDSTATUS='A'  and FEMPINFOID={0}  ", orrPnop["FEMPINFOID"]));
                    }
                    else
                    {
                        priSalersColl = BaseFunction.GetBasePerpty(ctx, "BD_NEWSTAFF", "FSTAFFID", string.Format(" FFORBIDSTATUS='A' and FUSEORGID={0} and FEMPINFOID={1}  ", lngOrg, orrPnop["FEMPINFOID"]));
                    }
                    if (priSalersColl != null && priSalersColl.Count > 0)
                    {
                        List<string> lstStaffG = new List<string>();
                        foreach (var priitem in priSalersColl)
                        {
                            lstStaffG.Add(Convert.ToString(priitem["FSTAFFID"]));
                        }
                        // Three-level fallback as for salespersons: org, department and operator
                        // group; then org and department; then org alone. Only the first row of
                        // the first successful query is used.
                        orrPnop = BaseFunction.GetBasePerpty(ctx, "BD_BUYER", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} and FDEPTID={2} and FOPERATORGROUPID={3} ", string.Join(",", lstStaffG), lngOrg, lngDept, lngOpeGroupId)).FirstOrDefault();
                        if (orrPnop != null)
                        {
                            lpurrId = Convert.ToInt64(orrPnop["FID"]);
                        }
                        else
                        {
                            orrPnop = BaseFunction.GetBasePerpty(ctx, "BD_BUYER", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} and FDEPTID={2} ", string.Join(",", lstStaffG), lngOrg, lngDept)).FirstOrDefault();
                            if (orrPnop != null)
                            {
                                lpurrId = Convert.ToInt64(orrPnop["FID"]);
                            }
                            else
                            {
                                orrPnop = BaseFunction.GetBasePerpty(ctx, "BD_BUYER", "FID", string.Format(" FFORBIDSTATUS='A' and FSTAFFID in ({0}) and FBIZORGID={1} ", string.Join(",", lstStaffG), lngOrg)).FirstOrDefault();
                                if (orrPnop != null)
                                {
                                    lpurrId = Convert.ToInt64(orrPnop["FID"]);
                                }
                            }
                        }
                    }
                }
            }
            return lpurrId;
        }
        /// <summary>
        /// 日志管理 WriteLog
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystemId">EAS.FA/EAS.CODING</param>
        /// <param name="objTypeId">AssetMDL</param>
        /// <param name="operationName">操作类型：审核、保存等/载入</param>
        /// <param name="description"></param>
        public static void WriteLog(Context ctx, string subSystemId, string objTypeId, string operationName, string description)
        {
            // Builds a log entry marked with the client environment and passes it to
            // LogServiceHelper.WriteLog. The subsystem, object type, operation name and
            // description are stored exactly as given.
            LogObject logObj = new LogObject();
            logObj.Environment = OperatingEnvironment.Client;
            logObj.OperateName = operationName;
            logObj.ObjectTypeId = objTypeId;
            logObj.SubSystemId = subSystemId;
            logObj.Description = description;
            LogServiceHelper.WriteLog(ctx, logObj);
        }
    }
}
