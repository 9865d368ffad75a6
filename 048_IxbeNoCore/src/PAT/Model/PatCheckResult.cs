/*
 * Holds one patrol check run as an ORM entity mapped to T_HS_PATCHECKRESULT. The run owns a list
 * of PatCheckResultHead rows, and each head owns PatCheckResultEntry rows. Most mapped setters
 * raise OnPropertyChanged so the data entity can track changes. The SetErrorData and
 * SetDefaultData overloads set the in-memory CheckResult to Error or Pass and append one head
 * holding one placeholder entry with the detail text. Every overload except the one taking
 * createTime stamps that entry with EndTime, so EndTime should be set before calling them.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.PAT.Model
{
    /// <summary>
    /// 巡检结果模型
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_HS_PATCHECKRESULT")]
    public class PatCheckResult : ClrDataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatCheckResult()
        {
            // The field initializer has already created this list, and the constructor replaces it
            // with another empty collection, so a new instance always starts with no heads.
            this.CheckResultHeadList = new DataEntityCollection<PatCheckResultHead>();
        }

        private long _fid;
        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty(true, Alias = "FID")]
        public long Id
        {
            get { return this._fid; }
            set
            {
                _fid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        private long _fchkid;
        /// <summary>
        /// 巡检方案键ID
        /// </summary>
        [SimpleProperty(Alias = "FCHKID")]
        public long ChkId
        {
            get { return this._fchkid; }
            set
            {
                _fchkid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ChkId"));
            }
        }

        /// <summary>
        /// Backing field for the CheckResult enum property, which has no SimpleProperty attribute
        /// and so is not mapped to a column.
        /// </summary>
        private CheckResult _fcheckresult;

        /// <summary>
        /// Backing field for CheckResultFlag, the string that maps to FCHECKRESULT.
        /// </summary>
        private string _checkresult;
        /// <summary>
        /// 巡检结果
        /// </summary>
        [SimpleProperty(Alias = "FCHECKRESULT")]
        public string CheckResultFlag
        {
            get
            {
                return this._checkresult;
            }
            set
            {
                _checkresult = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CheckResultFlag"));
            }
        }

        /// <summary>
        /// 巡检结果
        /// </summary>
        public CheckResult CheckResult
        {
            // Setting CheckResult does not update CheckResultFlag, and the Set*Data methods set
            // only this enum, so nothing here copies the result into the mapped flag.
            get { return this._fcheckresult; }
            set
            {
                _fcheckresult = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CheckResult"));
            }
        }


        private System.DateTime _fbegintime;
        /// <summary>
        /// 巡检开始时间
        /// </summary>
        [SimpleProperty(Alias = "FBEGINTIME")]
        public System.DateTime BeginTime
        {
            get { return this._fbegintime; }
            set
            {
                _fbegintime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("BeginTime"));
            }
        }

        private System.DateTime _fendtime;
        /// <summary>
        /// 巡检结束时间
        /// </summary>
        [SimpleProperty(Alias = "FENDTIME")]
        public System.DateTime EndTime
        {
            get { return this._fendtime; }
            set
            {
                _fendtime = value;
            }
        }

        /// <summary>
        /// FGuid and IsRepairCheck carry no SimpleProperty attribute, so they live only on the
        /// object and are not mapped to columns.
        /// </summary>
        private Guid _fGuid;
        /// <summary>
        /// 当前方案guid
        /// </summary>
        public Guid FGuid
        {
            get { return this._fGuid; }
            set
            {
                _fGuid = value;
            }
        }

        /// <summary>
        /// 是否为修复巡检
        /// </summary>
        public bool IsRepairCheck { get; set; }

        /// <summary>
        /// 检查结果列表
        /// </summary>
        public DataEntityCollection<PatCheckResultHead> CheckResultHeadList = new DataEntityCollection<PatCheckResultHead>();

        /// <summary>
        /// 设置默认表头ID字段为0
        /// </summary>
        /// <param name="strDetail"></param>
        public void SetErrorData(string strDetail)
        {
            // Marks the run as failed but keeps any existing heads, so each call appends another
            // head. The head's three IDs are zero, which ties the error to no system, organization
            // or book.
            this.CheckResult = CheckResult.Error;
            PatCheckResultHead head = new PatCheckResultHead();
            head.AcctgSystemId = 0;
            head.AcctgOrgId = 0;
            head.AcctgPolicyId = 0;

            PatCheckResultEntry entry = new PatCheckResultEntry();
            // Unused text fields get a single space; the entry's SrcBillNo and SrcBillTypeId
            // getters would also report blank values as a space.
            entry.OperSuggest = " ";
            entry.Detail = strDetail;
            entry.SrcBillNo = " ";
            entry.SrcSeq = 0;
            entry.SrcBillId = 0;
            entry.SrcBillTypeId = " ";
            entry.SrcEntryId = 0;
            // EndTime is copied at call time; if it was never set, the entry gets
            // DateTime.MinValue.
            entry.CreateTime = EndTime;
            head.CheckResultEntryList.Add(entry);

            CheckResultHeadList.Add(head);
        }

        /// <summary>
        /// 设置默认表头ID字段为0
        /// </summary>
        public void SetDefaultData()
        {
            // Same shape as SetErrorData, but marks the run as passed and uses the no-abnormality
            // text as the detail.
            this.CheckResult = CheckResult.Pass;

            PatCheckResultHead head = new PatCheckResultHead();
            head.AcctgSystemId = 0;
            head.AcctgOrgId = 0;
            head.AcctgPolicyId = 0;
     
            PatCheckResultEntry entry = new PatCheckResultEntry();
            entry.OperSuggest = " ";
            entry.Detail = PatConstant.NoAbnormality;
            entry.SrcBillNo = " ";
            entry.SrcSeq = 0;
            entry.SrcBillId = 0;
            entry.SrcBillTypeId = " ";
            entry.SrcEntryId = 0;
            entry.CreateTime = EndTime;
            head.CheckResultEntryList.Add(entry);

            CheckResultHeadList.Add(head);
        }

        /// <summary>
        /// 设置默认表头ID字段为0
        /// </summary>
        /// <param name="strDetail"></param>
        public void SetDefaultData(string strDetail)
        {
            // Delegates with zero IDs, so the head is unbound as in the parameterless overload,
            // but the detail is the caller's text.
            SetDefaultData(0, 0, 0, strDetail);
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        /// <param name="acctgSystemId">业务系统</param>
        /// <param name="acctgOrgId">主业务组织</param>
        /// <param name="acctgPolicyId">账簿</param>
        public void SetDefaultData(long acctgSystemId, long acctgOrgId, long acctgPolicyId)
        {
            // Marks the run as passed, puts the given system, organization and book IDs on the
            // head, and uses the no-abnormality detail with EndTime as create time. Each call
            // appends one more head.
            this.CheckResult = CheckResult.Pass;

            PatCheckResultHead head = new PatCheckResultHead();
            head.AcctgSystemId = acctgSystemId;
            head.AcctgOrgId = acctgOrgId;
            head.AcctgPolicyId = acctgPolicyId;

            PatCheckResultEntry entry = new PatCheckResultEntry();
            entry.OperSuggest = " ";
            entry.Detail = PatConstant.NoAbnormality;
            entry.SrcBillNo = " ";
            entry.SrcSeq = 0;
            entry.SrcBillId = 0;
            entry.SrcBillTypeId = " ";
            entry.SrcEntryId = 0;
            entry.CreateTime = EndTime;
            head.CheckResultEntryList.Add(entry);

            CheckResultHeadList.Add(head);
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        /// <param name="acctgSystemId">业务系统</param>
        /// <param name="acctgOrgId">主业务组织</param>
        /// <param name="acctgPolicyId">账簿</param>
        /// <param name="strDetail">信息</param>
        public void SetDefaultData(long acctgSystemId, long acctgOrgId, long acctgPolicyId, string strDetail)
        {
            // Like the three-ID overload, but the detail text comes from the caller.
            this.CheckResult = CheckResult.Pass;

            PatCheckResultHead head = new PatCheckResultHead();
            head.AcctgSystemId = acctgSystemId;
            head.AcctgOrgId = acctgOrgId;
            head.AcctgPolicyId = acctgPolicyId;

            PatCheckResultEntry entry = new PatCheckResultEntry();
            entry.OperSuggest = " ";
            entry.Detail = strDetail;
            entry.SrcBillNo = " ";
            entry.SrcSeq = 0;
            entry.SrcBillId = 0;
            entry.SrcBillTypeId = " ";
            entry.SrcEntryId = 0;
            entry.CreateTime = EndTime;
            head.CheckResultEntryList.Add(entry);

            CheckResultHeadList.Add(head);
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        /// <param name="acctgSystemId">业务系统</param>
        /// <param name="acctgOrgId">主业务组织</param>
        /// <param name="acctgPolicyId">账簿</param>
        /// <param name="strDetail">信息</param>
        /// <param name="createTime">创建时间</param>
        public void SetDefaultData(long acctgSystemId, long acctgOrgId, long acctgPolicyId, string strDetail, DateTime createTime)
        {
            // The only overload that does not read EndTime: the entry's CreateTime comes from
            // createTime, so it can be used before EndTime is set.
            this.CheckResult = CheckResult.Pass;

            PatCheckResultHead head = new PatCheckResultHead();
            head.AcctgSystemId = acctgSystemId;
            head.AcctgOrgId = acctgOrgId;
            head.AcctgPolicyId = acctgPolicyId;

            PatCheckResultEntry entry = new PatCheckResultEntry();
            entry.OperSuggest = " ";
            entry.Detail = strDetail;
            entry.SrcBillNo = " ";
            entry.SrcSeq = 0;
            entry.SrcBillId = 0;
            entry.SrcBillTypeId = " ";
            entry.SrcEntryId = 0;
            entry.CreateTime = createTime;
            head.CheckResultEntryList.Add(entry);

            CheckResultHeadList.Add(head);
        }
    }
}
