/*
 * Extends the base report entity with drill-through settings: the sample model, the sample type,
 * scope type and scope identifiers, a status string and a list of template-to-sample mappings.
 * These are persisted through the ORM attributes and through ISerializable. The serialization
 * constructor and GetObjectData each call the base first, then read or write these fields under
 * matching keys. The CreateEmptySheet override returns CREKDSheet, so empty sheets produced
 * through it use the drill-through sheet type rather than plain EKDSheet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// 穿透报表 对象
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_CR_RPT")]
    public class CREDalvaVia : EDalvaVia
    {
        #region 私有变量
        /// <summary>
        /// Starts at 0, like the two scope identifiers below, until a caller or deserialization
        /// sets it.
        /// </summary>
        private long _mFCRSampleTypeId = 0;
        /// <summary>
        /// 穿透适用场景类型
        /// </summary>
        private long _mFScopeTypeId = 0;
        /// <summary>
        /// 穿透适用场景
        /// </summary>
        private long _mFScopeId = 0;
        /// <summary>
        /// 穿透报表模板类型
        /// </summary>
        private GARTEDOREnums.CRSampleModel _mFSampleModel = GARTEDOREnums.CRSampleModel.Combine;
        /// <summary>
        /// 报表穿透状态，默认为草稿
        /// </summary>
        private string _mFReportStatus = "A";
        /// <summary>
        /// 模板与样板之间的映射关系
        /// </summary>
        private List<CREDalvaViaInfo> _mLstReportInfo = new List<CREDalvaViaInfo>();


        /// <summary>
        /// Both constructors leave the drill-through fields at their initialisers: the Combine
        /// model, status "A" and an empty mapping list.
        /// </summary>
        public CREDalvaVia() : base() { }
        /// <summary>
        /// The sheet count is handed straight to the base constructor; this class adds nothing to
        /// it.
        /// </summary>
        public CREDalvaVia(int initSheetCount)
            : base(initSheetCount)
        {
        }
        #endregion

        #region 属性字段
        /// <summary>
        /// 穿透报表模板类型
        /// </summary>
        [SimpleProperty]
        public GARTEDOREnums.CRSampleModel FSampleModel
        {
            get { return _mFSampleModel; }
            set { _mFSampleModel = value; }
        }
        /// <summary>
        /// 穿透底稿类型
        /// </summary>
        [SimpleProperty]
        public long FCRSampleTypeId
        {
            get { return _mFCRSampleTypeId; }
            set { _mFCRSampleTypeId = value; }
        }
        /// <summary>
        /// 穿透适用场景类型
        /// </summary>
        [SimpleProperty]
        public long FScopeTypeId
        {
            get { return _mFScopeTypeId; }
            set { _mFScopeTypeId = value; }
        }
        /// <summary>
        /// 穿透适用场景
        /// </summary>
        [SimpleProperty]
        public long FScopeId
        {
            get { return _mFScopeId; }
            set { _mFScopeId = value; }
        }
        /// <summary>
        /// 报表穿透状态，默认为草稿
        /// </summary>
        [SimpleProperty]
        public string FReportStatus
        {
            get { return _mFReportStatus; }
            set { _mFReportStatus = value; }
        }
        /// <summary>
        /// 报表实例的Sheet列表(交换)
        /// </summary>
        [CollectionProperty]
        public List<CREDalvaViaInfo> LstReportInfo
        {
            get { return _mLstReportInfo; }
            set { _mLstReportInfo = value; }
        }
        #endregion

        #region 序列化/反序列化
        /// <summary>
        /// 序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CREDalvaVia(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match GetObjectData exactly; the first two have no leading underscore
            // while the rest do. The enum comes back from its Int32 value, so renumbering
            // CRSampleModel members changes what stored data means.
            this._mFSampleModel = (GARTEDOREnums.CRSampleModel)info.GetInt32("mFSampleModel");
            this._mFCRSampleTypeId = info.GetInt64("mFCRSampleTypeId");
            this._mFScopeTypeId = info.GetInt64("_mFScopeTypeId");
            this._mFScopeId = info.GetInt64("_mFScopeId");
            this._mFReportStatus = info.GetString("_mFReportStatus");
            // The as-cast leaves the list null rather than throwing if the stored value is not a
            // List of CREDalvaViaInfo.
            this._mLstReportInfo = info.GetValue("_mLstReportInfo", typeof(List<CREDalvaViaInfo>)) as List<CREDalvaViaInfo>;
        }
        /// <summary>
        /// 序列化函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base fields are written first under the base's own keys, so a key chosen here must
            // not clash with one the base already uses.
            base.GetObjectData(info, context);
            // Written as int to mirror the GetInt32 cast in the serialization constructor.
            info.AddValue("mFSampleModel", (int)this._mFSampleModel);
            info.AddValue("mFCRSampleTypeId", this._mFCRSampleTypeId);
            info.AddValue("_mFScopeTypeId", this._mFScopeTypeId);
            info.AddValue("_mFScopeId", this._mFScopeId);
            info.AddValue("_mFReportStatus", this._mFReportStatus);
            // The list is added as one object, so every CREDalvaViaInfo element in it must be
            // serializable for the write to succeed.
            info.AddValue("_mLstReportInfo", this._mLstReportInfo);
        }
        #endregion

        /// <summary>
        /// New empty sheets of this report come back as CREKDSheet, which carries the T_CR_SHEET
        /// alias.
        /// </summary>
        protected override EKDSheet CreateEmptySheet()
        {
            return new CREKDSheet();
        }

    }
}
