/*
 * Wraps a StateTrackerElement as business metadata, so the model's identity is read from the
 * tracker. Id maps both ways onto Tracker.Id, while ModelTypeId, SubSystemId and Name read from
 * the tracker but write to the base class. Clone copies the whole object, whereas CloneAll builds
 * a fresh instance that carries only a copy of the tracker.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
    /// <summary>
    /// 状态钩稽基础资料类型描述
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class TrackerMetaData : AbstractBusinessMetadata, ICloneable, ISupportInitialize{

    private bool _isIniting;

    /// <summary>
    /// 状态钩稽基础数据
    /// </summary>
    private StateTrackerElement _tracker = new StateTrackerElement();

    /// <summary>
    /// 状态钩稽
    /// </summary>
    [ComplexProperty]
    public StateTrackerElement Tracker {
      get { return _tracker; }
      set { _tracker = value; }
    }

        #region ISupportInitialize Members

        public void BeginInit()
        {
            // Marks that initialisation is under way until EndInit clears it.
            _isIniting = true;
    }

        public void EndInit()
        {
            _isIniting = false;
    }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
    }

        #endregion

        /// <summary>
        /// 克隆自己
        /// </summary>
        /// <returns></returns>
        public object CloneAll()
        {
            TrackerMetaData copy = new TrackerMetaData();
            // Only the tracker is copied; any other state of this object keeps the defaults of a
            // new instance.
            var trackerCopy = ObjectUtils.CreateCopy(Tracker) as StateTrackerElement;
            copy.Tracker = trackerCopy;
            return copy;
    }

        #region AbstractBusinessMetadata未实现抽象成员

        /// <summary>
        /// 模型ID
        /// </summary>
        public override string Id
        {
            get { return Tracker.Id; }
            set { Tracker.Id = value; }
        }

        /// <summary>
        /// 模型类型ID
        /// </summary>
        public override int ModelTypeId
        {
            // The setter writes to the base value, which this getter never reads, so assigning
            // ModelTypeId does not change what is returned.
            get { return Tracker.ElementType; }
            set { base.ModelTypeId = value; }
        }

        /// <summary>
        /// 模型类型细项ID
        /// </summary>
        public override int ModelTypeSubId
        {
            get { return base.ModelTypeSubId; }
            set { base.ModelTypeSubId = value; }
        }

        /// <summary>
        /// 归属的子系统标识
        /// </summary>
        public override string SubSystemId
        {
            // Same split as ModelTypeId: set goes to the base, while get reads
            // Tracker.SubSystemID.
            get { return Tracker.SubSystemID; }
            set { base.SubSystemId = value; }
        }

        /// <summary>
        /// 模型编码
        /// </summary>
        public override LocaleValue Name
        {
            get { return Tracker.Name; }
            set { base.Name = value; }
        }
        #endregion
    }
}
