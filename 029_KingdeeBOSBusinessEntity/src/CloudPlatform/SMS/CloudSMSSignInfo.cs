/*
 * Query result for one SMS signature: ids, signature text, state, and int ctime and utime values.
 * The templates linked to it come as RelMode entries and its approval history as SMSApproveInfo
 * entries.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    public class CloudSMSSignInfo //查询返回类
    {
        public int id { get; set; }

        public int uid { get; set; }

        public int project_id { get; set; }

        public int dev_id { get; set; }

        public string signature { get; set; }

        public int state { get; set; }

        public int ctime { get; set; }

        public int utime { get; set; }

        public List<RelMode> rel_mod { get; set; }

        public List<SMSApproveInfo> approve_info { get; set; }

        
    }

    /// <summary>
    /// Links one template by its smscode and its name.
    /// </summary>
    public class RelMode
    {
        public int smscode { get; set; }

        public string smsname { get; set; }
    }

    /// <summary>
    /// CloudSMSModelInfo also uses this type for template approval results.
    /// </summary>
    public class SMSApproveInfo
    {
        public int approve_id { get; set; }
       
        public int approve_result { get; set; }

        public string approve_result_desc { get; set; }
    }
}
