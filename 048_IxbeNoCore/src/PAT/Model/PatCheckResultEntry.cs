/*
 * Holds one detail line of a patrol check result, mapped to T_HS_PATCHECKRESULTENTRY and linked to
 * its head through Id. The source bill type and number never read back as null or empty, because
 * blank values come back as a single space. The TryTo* helpers fill the source sequence, bill ID
 * and entry ID from loosely typed values. They write the backing fields directly, so no change
 * notification is raised.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.PAT.Model
{
    /// <summary>
    /// 巡检结果模型
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_HS_PATCHECKRESULTENTRY")]
    public class PatCheckResultEntry : ClrDataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatCheckResultEntry()
        {
        }

        /// <summary>
        /// Sets both source strings to empty, which the getters report as a single space, and sets
        /// all three source numbers to def. The parameterless constructor instead leaves the
        /// strings null and the numbers zero.
        /// </summary>
        public PatCheckResultEntry(int def)
        {
            _fsrcbilltypeid = "";
            _fsrcbillno = "";
            _fsrcbillid = def;
            _fsrcentryid = def;
            _fsrcseq = def;
        }

        private long _fentryid;
        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty(true, Alias = "FENTRYID")]
        public long EntryId
        {
            get { return this._fentryid; }
            set
            {
                _fentryid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EntryId"));
            }
        }

        private long _fid;
        /// <summary>
        /// 巡检结果头
        /// </summary>
        [SimpleProperty(Alias = "FID")]
        public long Id
        {
            get { return this._fid; }
            set
            {
                _fid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        private string _fsrcbilltypeid;
        /// <summary>
        /// 源单类型
        /// </summary>
        [SimpleProperty(Alias = "FSRCBILLTYPEID")]
        public string SrcBillTypeId
        {
            get
            {
                // Null, empty or whitespace-only values such as "" or "  " read as " ", while the
                // stored field keeps whatever was set.
                if (string.IsNullOrWhiteSpace(_fsrcbilltypeid))
                    return " ";
                else
                    return this._fsrcbilltypeid;
            }
            set
            {
                _fsrcbilltypeid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SrcBillTypeId"));
            }
        }

        private string _fsrcbillno;
        /// <summary>
        /// 源单编号
        /// </summary>
        [SimpleProperty(Alias = "FSRCBILLNO")]
        public string SrcBillNo
        {
            get
            {
                // Same rule as SrcBillTypeId: any blank bill number reads as a single space.
                if (string.IsNullOrWhiteSpace(_fsrcbillno))
                    return " ";
                else
                    return this._fsrcbillno;
            }
            set
            {
                _fsrcbillno = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SrcBillNo"));
            }
        }

        private long _fsrcbillid;
        /// <summary>
        /// 源单ID
        /// </summary>
        [SimpleProperty(Alias = "FSRCBILLID")]
        public long SrcBillId
        {
            get { return this._fsrcbillid; }
            set
            {
                _fsrcbillid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SrcBillId"));
            }
        }

        private long _fsrcentryid;
        /// <summary>
        /// 源单分录ID
        /// </summary>
        [SimpleProperty(Alias = "FSRCENTRYID")]
        public long SrcEntryId
        {
            get { return this._fsrcentryid; }
            set
            {
                _fsrcentryid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SrcEntryId"));
            }
        }

        private int _fsrcseq;
        /// <summary>
        /// 源单分录行
        /// </summary>
        [SimpleProperty(Alias = "FSRCSEQ")]
        public int SrcSeq
        {
            get { return this._fsrcseq; }
            set
            {
                _fsrcseq = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SrcSeq"));
            }
        }

        private string _fdetail;
        /// <summary>
        /// 详情
        /// </summary>
        [SimpleProperty(Alias = "FDETAIL")]
        public string Detail
        {
            get { return this._fdetail; }
            set
            {
                _fdetail = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Detail"));
            }
        }

        private string _fopersuggest;
        /// <summary>
        /// 操作建议
        /// </summary>
        [SimpleProperty(Alias = "FOPERSUGGEST")]
        public string OperSuggest
        {
            get { return this._fopersuggest; }
            set
            {
                _fopersuggest = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("OperSuggest"));
            }
        }

        private System.DateTime _fcreatetime;
        /// <summary>
        /// 创建时间
        /// </summary>
        [SimpleProperty(Alias = "FCREATETIME")]
        public System.DateTime CreateTime
        {
            get { return this._fcreatetime; }
            set
            {
                _fcreatetime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CreateTime"));
            }
        }

        public void TryToSrcSeq(object objSeq)
        {
            // Example: a boxed 3 or the string "3" sets SrcSeq to 3, while null, DBNull.Value or "
            // " sets it to 0.
            this._fsrcseq = ObjToInt(objSeq);
        }

        public void TryToSrcBillId(object objSeq)
        {
            // Although SrcBillId is a long, the value goes through ObjToInt, so anything above
            // int.MaxValue throws OverflowException instead of being stored.
            this._fsrcbillid = ObjToInt(objSeq);
        }
        
        public void TryToSrcEntryId(object objSeq)
        {
            // The same int-range limit as TryToSrcBillId applies to the long SrcEntryId.
            this._fsrcentryid = ObjToInt(objSeq);
        }

        private int ObjToInt(object objSeq)
        {
            // Works on the value's ToString text: null or blank text gives 0, and anything else
            // goes to int.Parse, which throws FormatException for text like "1.5" or "abc".
            // DBNull.Value prints as an empty string and so gives 0.
            if ((objSeq != null) && !string.IsNullOrWhiteSpace(objSeq.ToString()))
                return int.Parse(objSeq.ToString());
            else
                return 0;
        }

    }
}
