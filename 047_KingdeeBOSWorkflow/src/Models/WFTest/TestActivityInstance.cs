/*
 * Typed view over an activity-instance row, reading and writing through the property handles held
 * by the row's own TestActivityInstanceType rather than static fields. Status is kept as numeric
 * text, the two timestamps are exposed as strings, and the accessors do the conversion.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Kernel;
using System;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    public class TestActivityInstance : DynamicObjectView
    {
        private TestActivityInstanceType _dt;
        public TestActivityInstance(DynamicObject obj)
            : base(obj)
        {
            // The cast throws InvalidCastException unless obj was created from a
            // TestActivityInstanceType, which is where every property handle is read from.
            _dt = (TestActivityInstanceType)obj.DynamicObjectType;
        }

        public string Id
        {
            get { return (_dt.IdProperty.GetValue(base.DataEntity)) as String; }
            set { _dt.IdProperty.SetValue(base.DataEntity, value); }
        }

        public MapStateResult Status
        {
            get
            {
                // The column holds the enum's integer as text. For example, "3" becomes
                // (MapStateResult)3, while null, blank or non-numeric text falls back to 0.
                string val = (_dt.StatusProperty.GetValue(base.DataEntity)) as String;
                int ret = 0;
                if (!string.IsNullOrWhiteSpace(val))
                {
                    int.TryParse(val, out ret);
                }
                return (MapStateResult)ret;
            }
            set { _dt.StatusProperty.SetValue(base.DataEntity, ((int)value).ToString()); }
        }

        public int ActivityId
        {
            // Convert.ToInt32 returns 0 when the stored value is null.
            get { return Convert.ToInt32(_dt.ActivityIdProperty.GetValue(base.DataEntity)); }
            set { _dt.ActivityIdProperty.SetValue(base.DataEntity, value); }
        }

        public string BackActInstIds
        {
            get { return (_dt.BackActInstIdsProperty.GetValue(base.DataEntity)) as String; }
            set { _dt.BackActInstIdsProperty.SetValue(base.DataEntity, value); }
        }

        public string CreateTime
        {
            get
            {
                object val = _dt.CreateTimeProperty.GetValue(base.DataEntity);
                // Returns the DateTime as ToString formats it in the current culture, or null when
                // unset.
                return val == null ? null : val.ToString();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    _dt.CreateTimeProperty.SetValue(base.DataEntity, null);
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    // TryParse always overwrites the DateTime.Now start value. Unparsable text
                    // clears the field instead of throwing, just as blank text does.
                    if (DateTime.TryParse(value.ToString(), out dt))
                    {
                        _dt.CreateTimeProperty.SetValue(base.DataEntity, dt);
                    }
                    else
                    {
                        _dt.CreateTimeProperty.SetValue(base.DataEntity, null);
                    }
                }
            }
        }

        public string CompleteTime
        {
            get
            {
                object val = _dt.CompletedTimeProperty.GetValue(base.DataEntity);
                return val == null ? null : val.ToString();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    _dt.CompletedTimeProperty.SetValue(base.DataEntity, null);
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    if (DateTime.TryParse(value.ToString(), out dt))
                    {
                        _dt.CompletedTimeProperty.SetValue(base.DataEntity, dt);
                    }
                    else
                    {
                        _dt.CompletedTimeProperty.SetValue(base.DataEntity, null);
                    }
                }
            }
        }

        public DynamicObjectCollection ActionEvnetLogs
        {
            get
            {
                // Returns null if the stored value is not a DynamicObjectCollection.
                return _dt.ActionEventLogsProperty.GetValue(base.DataEntity) as DynamicObjectCollection;
            }
        }
    }
}
