/*
 * Builds a readable test report for a workflow participant. The public entry switches on the
 * participant type. For report-line members it reads the starting post from the member's id, walks
 * the post report line in the chosen direction, and lists each resulting post with its staff and
 * linked users. GetPostInfo supplies the post, organization and department names for every post
 * printed, GetRepositoryPostIds turns the starting post into related posts, and
 * GetReferenceLatitudeName gives the localized direction text. GetUsersByPosts and GetPostInfos
 * produce a compact post-to-user listing with similar joins; the class holds no fields, so no
 * state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    /// <summary>
    /// 审批人测试助手
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    public class ParticipantTestHelper
    {


        /// <summary>
        /// 获取注册审批人测试报告
        /// </summary>
        /// <param name="context"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        public string GetParticipantTestReport(Context context, Kingdee.BOS.WorkflowMember.IMember member)
        {
            // Only the "ReportLine" participant type produces text; any other type id falls
            // through the switch and an empty string is returned.
            StringBuilder result = new StringBuilder();
            string participantTypeName = member.ParticipantTypeId;
            switch (participantTypeName)
            {
                case "ReportLine":
                    // The cast yields null when the member is not a ReportLineMemeber, and the
                    // overload then returns an empty string instead of throwing.
                    string rperestResult = GetParticipantTestReport(context, member as ReportLineMemeber);
                    result.Append(rperestResult);
                    break;
            }
            return result.ToString();
        }


        private string GetParticipantTestReport(Context ctx, ReportLineMemeber member)
        {

            long postID = 0;
            // The member's id wrapper must hold a non-zero long post id; a missing, non-numeric or
            // zero id gives an empty report, as does an id with no matching post below.
            if (member == null || string.IsNullOrEmpty(member.IdWarpper) || !long.TryParse(member.IdWarpper, out postID) || postID == 0)
            {
                return string.Empty;
            }

            DynamicObject starterPost = GetPostInfo(ctx, postID);

            if (starterPost == null)
            {
                return string.Empty;
            }
            StringBuilder result = new StringBuilder();
            result.AppendLine();
            // The report type shown is the part of the member name before the first '-', with
            // square brackets trimmed from its ends; a name like "[Line]-Direct superior" gives
            // "Line".
            result.AppendFormat(ResManager.LoadKDString("{0}：{1}，岗位编码：{2}，组织：{3}，汇报类型：{4}", "00215573030043776", SubSystemType.BOS),
                member.ReferenceName, starterPost["FPOSTName"], starterPost["FNUMBER"], starterPost["FORGName"], member.Name.Split(new char[] { '-' }).Select(r => r.Trim(new char[] { '[', ']' })).FirstOrDefault());
            result.AppendLine();
            // Second header line: the reference name joined to the localized direction, followed
            // on the next lines by the posts found.
            result.Append(member.ReferenceName + "-" + this.GetReferenceLatitudeName(member.ReferenceLatitude) + " ： ");



            // Only the starting post is passed. For Self the result is that same post with no
            // query; for None the list is empty and the not-found message is written.
            var posts = GetRepositoryPostIds(ctx, member.ReportTypeId, new List<long> { postID }, (int)member.ReferenceLatitude);
            if (posts.Any())
            {
                foreach (var item in posts)
                {
                    // A related post with no post row, or missing its name, organization or
                    // department row, is skipped with no text.
                    var post = GetPostInfo(ctx, item);
                    if (post != null)
                    {
                        // Left joins keep staff on the post even when no contact object or user is
                        // linked; such rows come back with a null user name, which the loop
                        // reports as having no user.
                        var sql = @"SELECT 
                                    STAFF.FPOSTID,STAFF.FUSEORGID,
                                    CONTACT.fid as FCONTACTID,
                                    U.FUSERID,U.FNAME,
                                    STAFFL.FNAME as FSTAFFNAME
                                    FROM T_BD_STAFF STAFF 
                                    join T_BD_STAFF_L STAFFL on STAFFL.FSTAFFID = STAFF.FSTAFFID
                                    left JOIN V_BD_CONTACTOBJECT CONTACT ON STAFF.FPERSONID = CONTACT.FID AND CONTACT.FDOCUMENTSTATUS = 'C' AND CONTACT.FFORBIDSTATUS = 'A' 
                                    left JOIN T_SEC_USER U ON U.FLINKOBJECT = CONTACT.FID AND U.FFORBIDSTATUS = 'A' 
                                    WHERE STAFF.FDOCUMENTSTATUS = 'C' AND STAFF.FFORBIDSTATUS = 'A' AND STAFF.FPOSTID = @FPOSTID";

                        DynamicObjectCollection dy = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                               new SqlParam("@FPOSTID", System.Data.DbType.Int64, item));
                        // A post with staff prints a header and one line per employee; a post with
                        // no matching staff prints the header and a no-employee line instead.
                        if (dy.Any())
                        {
                            result.AppendLine();
                            result.AppendFormat(ResManager.LoadKDString("  岗位：{0}（编码：{1}，组织：{2}）", "00215573030043765", SubSystemType.BOS), post["FPOSTName"], post["FNUMBER"], post["FORGName"]);
                            foreach (var itemDy in dy)
                            {
                                result.AppendLine();

                                string staffName = itemDy["FSTAFFNAME"].ToString();
                                result.AppendFormat(ResManager.LoadKDString("    员工：{0}", "00215573030043766", SubSystemType.BOS), staffName);

                                // A null name and an empty name both lead to the no-user note.
                                string name = (itemDy["FNAME"] ?? "").ToString();
                                if (string.IsNullOrEmpty(name))
                                {
                                    result.Append(ResManager.LoadKDString("(没有对应的用户)", "00215573030043767", SubSystemType.BOS));
                                }
                                else
                                {
                                    result.AppendFormat(ResManager.LoadKDString("，用户：{0}", "00215573030043768", SubSystemType.BOS), name);
                                }

                            }
                        }
                        else
                        {
                            result.AppendLine();
                            result.AppendFormat(ResManager.LoadKDString("  岗位：{0}（岗位编码：{1}，组织：{2}）", "00215573030043769", SubSystemType.BOS), post["FPOSTName"], post["FNUMBER"], post["FORGName"]);

                            // AppendLine with text ends this line, and the AppendLine after the
                            // branch then adds a blank line that separates posts.
                            result.AppendLine(ResManager.LoadKDString("    没有对应的员工", "00215573030043770", SubSystemType.BOS));
                        }
                        result.AppendLine();

                    }


                }
            }
            else
            {
                // Reached only when the direction produced no post ids; posts that were found but
                // lack post info leave this section empty instead.
                result.AppendFormat(ResManager.LoadKDString("按汇报关系未找到{0}对应的岗位", "00215573030043771", SubSystemType.BOS), this.GetReferenceLatitudeName(member.ReferenceLatitude));
            }
            return result.ToString();
        }


        /// <summary>
        /// Maps post ids to related posts along report lines of one report type. Direct superior
        /// returns each post's superior, indirect superior the superior's superior, and the
        /// subordinate cases walk one or two hops the other way; Self returns the input as is. Ids
        /// travel as one table-valued parameter joined through fn_StrSplit. Each hop must be a line
        /// with FISVALID '1' of the same report type, and the report type entry must have forbid
        /// status 'A'. Results follow reader order and may repeat a post.
        /// </summary>
        private IEnumerable<long> GetRepositoryPostIds(Context ctx, 
                      string reportTypeId, 
                      IEnumerable<long> postIds, int referenceLatitude)
        {
            string sql = "";
            List<long> result = new List<long>();
            List<SqlParam> parameters;
            switch (referenceLatitude)
            {
                case (int)Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.DirectSuperior:

                    sql = $@"SELECT P.FSUPERIORPOST FROM T_ORG_POSTREPORTLINE P 
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON P.FPOSTID = X.FID 
                        INNER JOIN t_Bas_AssistantDataEntry RL ON (P.FReportType = RL.FEntryId)
                        WHERE RL.FForbidStatus = 'A' AND P.FISVALID = '1' AND P.FREPORTTYPE =@FReportType";
                    break;
                case (int)Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.IndirectSuperior:
                    // Two-hop lookup: p1 is the starting post's line and p2 is its superior's
                    // line, so the result is the superior's superior; a post whose superior has no
                    // valid line of this report type yields nothing.
                    sql = $@"SELECT p2.FSUPERIORPOST FROM T_ORG_POSTREPORTLINE p1 
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON p1.FPOSTID = X.FID 
                        INNER JOIN T_ORG_POSTREPORTLINE p2 ON (p1.FSUPERIORPOST = p2.FPOSTID)
                        INNER JOIN t_Bas_AssistantDataEntry RL ON (p1.FReportType = RL.FEntryId)
                        WHERE RL.FForbidStatus = 'A' AND p1.FISVALID = '1' AND p2.FISVALID = '1' 
                        AND p1.FREPORTTYPE = @FReportType AND p2.FREPORTTYPE = @FReportType";
                    break;
                case (int)Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.Self:
                    // 直接追加上
                    result.AddRange(postIds);
                    break;
                case (int)Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.DirectSubordinates:
                    // 直接下属
                    sql = $@"SELECT P.FPOSTID FROM T_ORG_POSTREPORTLINE P 
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON P.FSUPERIORPOST = X.FID 
                        INNER JOIN t_Bas_AssistantDataEntry RL ON (P.FReportType = RL.FEntryId)
                        WHERE RL.FForbidStatus = 'A' AND P.FISVALID = '1' AND P.FREPORTTYPE =@FReportType";
                    break;
                case (int)Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.IndirectSubordinates:
                    // 间接下属
                    sql = $@"SELECT p2.FPOSTID FROM T_ORG_POSTREPORTLINE p1 
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON p1.FSUPERIORPOST = X.FID 
                        INNER JOIN T_ORG_POSTREPORTLINE p2 ON p1.FPOSTID = p2.FSUPERIORPOST
                        INNER JOIN t_Bas_AssistantDataEntry RL ON (p1.FReportType = RL.FEntryId)
                        WHERE RL.FForbidStatus = 'A' AND p1.FISVALID = '1' AND p2.FISVALID = '1'
                        AND p1.FREPORTTYPE = @FReportType AND p2.FREPORTTYPE = @FReportType";
                    break;
            }

            // For My, None or an unknown direction, sql stays empty and no query is run.
            if (string.IsNullOrEmpty(sql))
            {
                return result;
            }
            // Every query above reads @FReportType and @FID; duplicates are removed from the id
            // list before it is sent.
            parameters = new List<SqlParam>
                {
                    new SqlParam("@FReportType", KDDbType.String, reportTypeId),
                    new SqlParam("@FID", KDDbType.udt_inttable, postIds.Distinct().ToArray()),
                };
            using (var reader = Kingdee.BOS.ServiceHelper.DBServiceHelper.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    result.Add(Convert.ToInt32(reader[0]));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns users linked through staff and contact objects to the given posts, each carrying
        /// its post id and the staff's use organization as the "Organization" custom variable.
        /// Inner joins drop staff with no linked contact or user, unlike the report query.
        /// </summary>
        static IEnumerable<UserMember> GetUsersByPosts(Context ctx, IEnumerable<long> postIds)
        {
            List<UserMember> result = new List<UserMember>();
            // An empty id list returns an empty list without querying the database.
            if (postIds.Count() == 0)
            {
                return result;
            }
            var sql = new StringBuilder();
            sql.Append("SELECT U.FUSERID,U.FNAME,STAFF.FPOSTID,STAFF.FUSEORGID FROM T_BD_STAFF STAFF ");
            sql.Append("INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON STAFF.FPOSTID = X.FID ");
            sql.Append("INNER JOIN V_BD_CONTACTOBJECT CONTACT ON STAFF.FPERSONID = CONTACT.FID ");
            sql.Append("AND CONTACT.FDOCUMENTSTATUS = 'C' AND CONTACT.FFORBIDSTATUS = 'A' ");
            sql.Append("INNER JOIN T_SEC_USER U ON U.FLINKOBJECT = CONTACT.FID AND U.FFORBIDSTATUS = 'A' ");
            sql.Append("WHERE STAFF.FDOCUMENTSTATUS = 'C' AND STAFF.FFORBIDSTATUS = 'A' ");

            var sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, postIds.Distinct().ToArray());

            using (var reader = DBServiceHelper.ExecuteReader(ctx, sql.ToString(), new List<SqlParam>() { sqlParam }))
            {
                while (reader.Read())
                {
                    var wfUser = new UserMember
                    {
                        Id = Convert.ToString(reader.GetValue(0)),
                        Name = reader.GetString(1),
                        PostId = Convert.ToInt32(reader.GetValue(2)) // 员工绑定的岗位
                    };
                    wfUser.SetCustomerVariable("Organization", Convert.ToString(reader.GetValue(3)));
                    result.Add(wfUser);
                }
            }

            // Restores the caller's post order: users are sorted by the index of their post in
            // postIds, so for posts [30, 10] the users of post 30 come first. OrderBy is stable,
            // so users of the same post keep reader order.
            result = result.OrderBy(r => postIds.ToList().IndexOf(r.PostId)).ToList();
            return result;
        }

        /// <summary>
        /// Loads one post with its localized post, organization and department names; because these
        /// are inner joins, a post missing any of those rows returns null, and if several name rows
        /// match only the first is used.
        /// </summary>
        private DynamicObject GetPostInfo(Context ctx, long postId)
        {
            string sql = @"select p.FPOSTID, p.FNUMBER, p.FDEPTID, p.FUSEORGID, pL.FName as FPOSTName, orgL.FName as FORGName, depl.FName as FDEPTName
                        from T_ORG_POST p
                        join T_ORG_POST_L pL on p.FPOSTID = pL.FPOSTID
                        join T_ORG_ORGANIZATIONS_L orgL on p.FUSEORGID = orgL.FORGID
                        join T_BD_DEPARTMENT_L depl on p.FDEPTID = depl.FDEPTID
                        where p.FPOSTID = @FPOSTID";
            var dataObject = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                                           new SqlParam("@FPOSTID", System.Data.DbType.Int64, postId)).FirstOrDefault();
            return dataObject;

        }
        /// <summary>
        /// Lists each found post as "number (organization-department-post name) ： user names",
        /// after a line giving the number of posts found. An empty array gives an empty string; ids
        /// with no post row are left out of both the count and the list.
        /// </summary>
        private string GetPostInfos(Context ctx, long[] postIds)
        {
            if (!postIds.Any())
            {
                return "";
            }
            string sql = @"select p.FPOSTID, p.FNUMBER, p.FDEPTID, p.FUSEORGID, pL.FName as FPOSTName, orgL.FName as FORGName, depl.FName as FDEPTName
                        from T_ORG_POST p
                        INNER JOIN TABLE(fn_StrSplit(@FID,',',1)) X ON p.FPOSTID = X.FID
                        join T_ORG_POST_L pL on p.FPOSTID = pL.FPOSTID
                        join T_ORG_ORGANIZATIONS_L orgL on p.FUSEORGID = orgL.FORGID
                        join T_BD_DEPARTMENT_L depl on p.FDEPTID = depl.FDEPTID";
            var datas = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                                           new SqlParam("@FID", KDDbType.udt_inttable, postIds.Distinct().ToArray()));
            var result = new StringBuilder();
            result.AppendFormat(ResManager.LoadKDString("解析出{0}个岗位：", "00215573030043274", SubSystemType.BOS), datas.Count);
            result.AppendLine();

            foreach (var item in datas)
            {
                long FPOSTID = Convert.ToInt64(item["FPOSTID"]);
                string FNUMBER = Convert.ToString(item["FNUMBER"]);
                string FPOSTName = Convert.ToString(item["FPOSTName"]);
                string FORGName = Convert.ToString(item["FORGName"]);
                string FDEPTName = Convert.ToString(item["FDEPTName"]);
                // Placeholders are reordered: number first, then organization, department and post
                // name, e.g. "P01 (HQ-Sales-Manager) ： ".
                result.AppendFormat("{0} ({2}-{3}-{1}) ： ", FNUMBER, FPOSTName, FORGName, FDEPTName);

                // Users are fetched one post at a time, so each post costs one more query; a post
                // with no users ends with nothing after the separator.
                var users = GetUsersByPosts(ctx, new List<long> { FPOSTID });

                result.AppendFormat("{0}", string.Join(",", users.Select(user => user.Name)));
                result.AppendLine();

            }
            return result.ToString();
        }

        /// <summary>
        /// None and any value not listed give an empty name, so the report shows no direction text.
        /// </summary>
        private string GetReferenceLatitudeName(Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude referenceLatitude)
        {
            switch (referenceLatitude)
            {
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.None:
                    return "";
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.DirectSuperior:
                    return ResManager.LoadKDString("直接上级", "00215573030043275", SubSystemType.BOS);
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.IndirectSuperior:
                    return ResManager.LoadKDString("间接上级", "00215573030043276", SubSystemType.BOS);
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.Self:
                    return ResManager.LoadKDString("本人", "00215573030043277", SubSystemType.BOS);
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.DirectSubordinates:
                    return ResManager.LoadKDString("直接下级", "00215573030043278", SubSystemType.BOS);
                case Kingdee.BOS.Workflow.Models.Members.ReferenceLatitude.IndirectSubordinates:
                    return ResManager.LoadKDString("间接下级", "00215573030043279", SubSystemType.BOS);
                default:
                    return "";
            }
        }


    }
}
