/*
 * Describes one switch point of a bill's state tracker as serializable metadata: link table,
 * tracker and target state keys, the field whose change drives the switch, distribution settings,
 * rule and plug-ins. StateTrackerName and StateName are not stored but read through the attached
 * StateTracker object, and their ShouldSerialize methods report false when the result is null or
 * empty. The static AddTrackerField adds three generated columns per tracker key to a link entity
 * and marks the write field so its changes raise update events. CreateServicePlugIns turns the
 * enabled plug-in entries into instances bound to a context and this tracker.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.ObjectModel;
using Kingdee.BOS.Core.Bill.PlugIn;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
    /// <summary>
    /// 切换点
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BillTrackerElement : Element
    {
        /// <summary>
        /// 文本类字段的数据库类型
        /// </summary>
        private const int NVarCharFieldType = 231;

        /// <summary>
        /// 数值类字段的数据库类型
        /// </summary>
        private const int DecimalFieldType = 106;

        /// <summary>
        /// 字段值改变时触发更新事件
        /// </summary>
        private const int FireUpdateEventOnChanged = 1;

        #region construct
        /// <summary>
        /// Passes an empty key to the other constructor so both collections are always created.
        /// </summary>
        public BillTrackerElement()
            : this("")
        {
        }

        public BillTrackerElement(string key)
            : base(key)
        {
            // Both collections start empty; CreateServicePlugIns enumerates StateTrackerPlugins
            // without a null check.
            this.ViewStates = new Collection<ViewStateElement>();
            this.StateTrackerPlugins = new List<PlugIn>();
        }
        #endregion

        /// <summary>
        /// 存储切换信息的表
        /// </summary>
        [SimpleProperty]
        public string LinkTableName { get; set; }


        /// <summary>
        /// 关联的状态分类元素ID
        /// </summary>
        [SimpleProperty]
        public string StateTrackerID { get; set; }

        /// <summary>
        /// 当前ID为空时返回空值
        /// </summary>
        public LocaleValue StateTrackerName
        {
            get
            {
                // Needs both an ID and an attached StateTracker; the name comes from the attached
                // object, and StateTrackerID is not compared with it.
                if (string.IsNullOrEmpty(StateTrackerID) || StateTracker == null)
                {
                    return null;
                }
                return StateTracker.Name;
            }
        }
        
        private bool ShouldSerializeStateTrackerName()
        {
            // Returns true only when the computed name exists and has at least one locale entry.
            if (this.StateTrackerName == null || ListUtils.IsEmpty<KeyValuePair<int, string>>(this.StateTrackerName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 下面可以设置切换分类对象       
        /// </summary>
        public StateTrackerElement StateTracker { get; set; }

        /// <summary>
        /// 切换至的状态
        /// </summary>
        [SimpleProperty]
        public string StateKey { get; set; }

        public LocaleValue StateName
        {
            get
            {
                if (string.IsNullOrEmpty(StateKey) || StateTracker == null)
                {
                    return null;
                }
                // Looks the key up with ordinal string equality in the attached tracker's States;
                // with states A and B and StateKey "B" it returns B's name, and with an unknown
                // key it returns null.
                var st = StateTracker.States.FirstOrDefault(t => t.Key == StateKey);
                if (st == null)
                {
                    return null;
                }
                return st.Name;
            }
        }

        private bool ShouldSerializeStateName()
        {
            if (this.StateName == null || ListUtils.IsEmpty<KeyValuePair<int, string>>(this.StateName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 被必填字段
        /// </summary>
        [SimpleProperty]
        public string WriteFieldKey { get; set; }
        public LocaleValue WriteFieldName { get; set; }

        [SimpleProperty]
        private string LinkAmountFieldName { get; set; }

        /// <summary>
        /// 执行分配的方式
        /// </summary>
        [SimpleProperty]
        public DistributeType DistributeType { get; set; }

        /// <summary>
        /// 自定义公式
        /// </summary>
        [SimpleProperty]
        public string Formula { get; set; }

        /// <summary>
        /// 切换规则
        /// </summary>
        [ComplexProperty]
        public TrackerRuleValidation TrackerRule { get; set; }

        #region ForState
        /// <summary>
        /// 可以切换点主键ID后续不需要持久化到数据库
        /// </summary>

        public DynamicObjectType DynamicObjectType { get; set; }
        public DynamicProperty DynamicProperty { get; set; }

        /// <summary>
        /// 当前切换点
        /// </summary>
        [CollectionProperty]
        public Collection<ViewStateElement> ViewStates { get; set; }


        /// <summary>
        /// Only entries with IsEnabled set are instantiated by CreateServicePlugIns.
        /// </summary>
        [CollectionProperty]
        public List<PlugIn> StateTrackerPlugins { get; set; }

        /// <summary>
        /// Trackers are grouped by Key, so a key used twice adds its columns once. For key T1 on
        /// entity FEntity the fields are FEntity_T1TrackerId and FEntity_T1SState (text) and
        /// FEntity_T1Amount (decimal), whose FieldName and PropertyName are the same names without
        /// the entity prefix. Nothing happens when the form has no trackers.
        /// </summary>
        public static void AddTrackerField(BusinessInfo info, Entity linkEntity)
        {
            Form form = info.GetForm();
            if (form.BillTrackers == null || form.BillTrackers.Count == 0)
            {
                return;
            }

            foreach (var tracks in form.BillTrackers.GroupBy(t => t.Key))
            {
                // Only the first tracker of each group supplies the WriteFieldKey used by
                // SetFireUpdateEvent below.
                var track = tracks.First();
                string keyName = string.Format("{0}TrackerId", track.Key);
                // The TrackerId field stands in for all three columns: if it already exists, none
                // are added again. This check uses the key with the entity prefix, as
                // CreateField stores it. SetFireUpdateEvent runs either way.
                if (info.GetField(linkEntity.Key + "_" + keyName) == null)
                {
                    LocaleValue name = new LocaleValue(ResManager.LoadKDString("迁移图", "002022030011854", SubSystemType.BOS), 2052);
                    linkEntity.Fields.Add(CreateField(name, linkEntity, keyName, keyName, NVarCharFieldType));

                    keyName = string.Format("{0}SState", track.Key);
                    name = new LocaleValue(ResManager.LoadKDString("上游状态", "002022030011857", SubSystemType.BOS), 2052);
                    linkEntity.Fields.Add(CreateField(name, linkEntity, keyName, keyName, NVarCharFieldType));

                    keyName = string.Format("{0}Amount", track.Key);
                    // The tracker key is appended to the caption so the amount columns of several
                    // trackers get distinct captions.
                    name = new LocaleValue(ResManager.LoadKDString("数量", "002022030011860", SubSystemType.BOS) + track.Key, 2052);
                    linkEntity.Fields.Add(CreateField(name, linkEntity, keyName, keyName, DecimalFieldType));
                }
                // Runs whether or not the columns were just added.
                SetFireUpdateEvent(info, track);
            }
        }

        /// <summary>
        /// Does nothing when the tracker has no WriteFieldKey or the key names no field in info.
        /// </summary>
        private static void SetFireUpdateEvent(BusinessInfo info, BillTrackerElement billTracker)
        {
            if (string.IsNullOrEmpty(billTracker.WriteFieldKey))
            {
                return;
            }
            //设置字段的FireUpdate属性，不然会在注册的数据更新事件中不执行切换逻辑
            Field writeField = info.GetField(billTracker.WriteFieldKey);
            if (writeField == null)
            {
                return;
            }

            writeField.FireUpdateEvent = FireUpdateEventOnChanged;
            // When the write field is a base quantity field, every QtyField whose BaseQtyFieldKey
            // equals its key is marked as well, so edits made in those quantity fields also raise
            // the update event.
            if (writeField is Kingdee.BOS.Core.Metadata.FieldElement.BaseQtyField)
            {
                List<Field> fields = info.GetFieldList();
                List<Field> subBaseQtyFields = fields.Where(t => t is QtyField && ((QtyField)t).BaseQtyFieldKey == writeField.Key).ToList();
                foreach (Field item in subBaseQtyFields)
                {
                    item.FireUpdateEvent = FireUpdateEventOnChanged;
                }
            }
        }

        /// <summary>
        /// Any type code other than DecimalFieldType gives a TextField that still carries the given
        /// FieldType. Key is prefixed with the entity key, which is the form AddTrackerField checks
        /// for.
        /// </summary>
        private static Field CreateField(LocaleValue name, Entity entity, string fieldname, string propname, int fieldtype)
        {
            Field field = new TextField();
            if (fieldtype == DecimalFieldType)
            {
                field = new DecimalField();
            }
            field.Key = entity.Key + "_" + fieldname;
            field.Name = name;
            field.FieldName = fieldname;
            field.FieldType = fieldtype;
            field.PropertyName = propname;

            field.Entity = entity;
            field.EntityKey = entity.Key;

            return field;
        }

        /// <summary>
        /// For every tracker with a WriteFieldKey, marks each QtyField whose BaseQtyFieldKey equals
        /// that key; unlike the private overload it neither marks the write field itself nor checks
        /// its type.
        /// </summary>
        internal static void SetFireUpdateEvent(BusinessInfo businessInfo)
        {
            Form form = businessInfo.GetForm();
            if (form.BillTrackers == null || form.BillTrackers.Count == 0)
            {
                return;
            }

            foreach (var billTracker in form.BillTrackers)
            {
                if (!string.IsNullOrEmpty(billTracker.WriteFieldKey))
                {
                    List<Field> fields = businessInfo.GetFieldList();
                    List<Field> subBaseQtyFields = fields.Where(t => t is QtyField && ((QtyField)t).BaseQtyFieldKey == billTracker.WriteFieldKey).ToList();
                    foreach (Field item in subBaseQtyFields)
                    {
                        item.FireUpdateEvent = FireUpdateEventOnChanged;
                    }
                }
            }

        }

        /// <summary>
        /// 创建服务端Plugin
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public List<AbstractStateTrackerPlugIn> CreateServicePlugIns(Context ctx, BusinessInfo info)
        {
            // Disabled entries and entries that fail to instantiate are skipped without error, so
            // the list can be empty. Each instance receives ctx, info and this tracker through
            // SetContext before it is returned.
            var list = new List<AbstractStateTrackerPlugIn>();
            foreach (var plugin in this.StateTrackerPlugins)
            {
                if (!plugin.IsEnabled)
                {
                    continue;
                }
                var p = CreateServicePlugIn(plugin);
                if (p == null)
                {
                    continue;
                }
                p.SetContext(ctx, info, this);
                list.Add(p);
            }
            return list;
        }

        /// <summary>
        /// Resolves the class name through TypesContainer.GetOrRegister and calls the parameterless
        /// constructor; any exception from resolving, constructing or casting to
        /// AbstractStateTrackerPlugIn yields null.
        /// </summary>
        private AbstractStateTrackerPlugIn CreateServicePlugIn(PlugIn plugin)
        {
            try
            {
                Type pluginType = TypesContainer.GetOrRegister(plugin.ClassName);
                AbstractStateTrackerPlugIn servicePlugin = (AbstractStateTrackerPlugIn)Activator.CreateInstance(pluginType);
                return servicePlugin;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
