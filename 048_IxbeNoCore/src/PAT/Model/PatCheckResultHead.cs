/*
 * Holds one head of a patrol check result, mapped to T_HS_PATCHECKRESULTHEAD. Each head is
 * identified by business system, main organization and book IDs and owns a list of entries. The
 * three constructors fill the IDs from nothing, from one shared value or from loosely typed
 * objects. AddEntryListWithoutExists appends an entry to a given list only when no matching entry
 * is already there.
 */
using System;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.PAT.Model
{
    /// <summary>
    /// 巡检结果模型
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_HS_PATCHECKRESULTHEAD")]
    public class PatCheckResultHead : ClrDataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatCheckResultHead()
        {
            // Field initializers run for every constructor, so CheckResultEntryList is never null
            // after construction, including with the other two constructors.
            this.CheckResultEntryList = new DataEntityCollection<PatCheckResultEntry>();
        }

        public PatCheckResultHead(long def)
        {
            // Example: new PatCheckResultHead(0) gives all three IDs 0, the same values that
            // PatCheckResult's unbound default methods set.
            this._facctgsystemid = def;
            this._facctgorgid = def;
            this._facctgpolicyid = def;
        }

        public PatCheckResultHead(object acctgSystemId, object acctgOrgId, object acctgPolicyId)
        {
            // Each ID is parsed from its ToString text. A null argument leaves the ID at 0, while
            // DBNull.Value or other non-numeric text makes long.Parse throw FormatException.
            if (acctgSystemId != null)
                _facctgsystemid = long.Parse(acctgSystemId.ToString());
            if (acctgOrgId != null)
                _facctgorgid = long.Parse(acctgOrgId.ToString());
            if (acctgPolicyId != null)
                _facctgpolicyid = long.Parse(acctgPolicyId.ToString());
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

        private long _facctgsystemid;
        /// <summary>
        /// 业务系统
        /// </summary>
        [SimpleProperty(Alias = "FACCTGSYSTEMID")]
        public long AcctgSystemId
        {
            get { return this._facctgsystemid; }
            set
            {
                _facctgsystemid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgSystemId"));
            }
        }

        private long _facctgorgid;
        /// <summary>
        /// 主业务组织
        /// </summary>
        [SimpleProperty(Alias = "FACCTGORGID")]
        public long AcctgOrgId
        {
            get { return this._facctgorgid; }
            set
            {
                _facctgorgid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgOrgId"));
            }
        }

        private long _facctgpolicyid;
        /// <summary>
        /// 账簿
        /// </summary>
        [SimpleProperty(Alias = "FACCTGPOLICYID")]
        public long AcctgPolicyId
        {
            get { return this._facctgpolicyid; }
            set
            {
                _facctgpolicyid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgPolicyId"));
            }
        }

        private long _fchkid;
        /// <summary>
        /// 巡检方案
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
        /// 明细集合
        /// </summary>
        public DataEntityCollection<PatCheckResultEntry> CheckResultEntryList = new DataEntityCollection<PatCheckResultEntry>();

        public void AddEntryListWithoutExists(DataEntityCollection<PatCheckResultEntry> _checkResultEntryList, PatCheckResultEntry entry)
        {
            // Matching uses the SrcBillNo, SrcBillTypeId and SrcSeq getters plus Detail, so all
            // blank bill numbers compare as " ", and bill ID, entry ID, suggestion and time are
            // ignored. Example: an entry for bill "A", sequence 1, with the same detail as one
            // already present is dropped. The target is the list passed in, not necessarily this
            // head's CheckResultEntryList.
            if (!_checkResultEntryList.Any(t => t.SrcBillNo == entry.SrcBillNo && t.SrcBillTypeId == entry.SrcBillTypeId && t.SrcSeq == entry.SrcSeq && t.Detail == entry.Detail))
                _checkResultEntryList.Add(entry);
        }

    }
}
