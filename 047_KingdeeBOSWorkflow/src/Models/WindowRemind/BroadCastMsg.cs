/*
 * Maps rows of T_BAS_BROADCASTMSG to a typed view. The entity type and its six property handles
 * are static fields, built once when the class initializes. Static field initializers run in the
 * order they appear in the file, so the type must be created before the properties that are
 * registered on it. Title and Content are registered through LocaleHelper and read back as
 * LocaleValue; the other properties are plain simple properties. Value-type getters unbox the
 * stored object directly, and an implicit conversion lets a DynamicObject be used wherever a
 * BroadCastMsg is expected.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WindowRemind
{
    public class BroadCastMsg : DynamicObjectView
    {
        /// <summary>
        /// Must stay above every property field, because each of them registers on this instance
        /// during static initialization; declared lower down, it would still be null when they ran.
        /// </summary>
        public static readonly DynamicObjectType BroadCastMsgType = new DynamicObjectType(
            "BroadCastMsg", null, null, 
            new DataEntityTypeFlag(), 
            new DataEntityTypeAttribute
            {
                Alias = "T_BAS_BROADCASTMSG"
            });

        /// <summary>
        /// The key column, marked with PrimaryKey = true and the true constructor flag.
        /// </summary>
        public static readonly DynamicProperty IdProperty = BroadCastMsgType.RegisterSimpleProperty(
            "Id", typeof(long), null, false,
            new SimplePropertyAttribute(true)
            {
                Alias = "FId",
                PrimaryKey = true
            });

        public static readonly DynamicProperty FailureTimeProperty = BroadCastMsgType.RegisterSimpleProperty(
            "FailureTime", typeof(DateTime), null, false,
            new SimplePropertyAttribute
            {
                Alias = "FFailureTime"
            });

        /// <summary>
        /// Registered through LocaleHelper with an attribute array and typeof(long) instead of
        /// RegisterSimpleProperty, so the value is a LocaleValue, not a string.
        /// </summary>
        public static readonly DynamicProperty TitleProperty = LocaleHelper.RegisterLocaleProperty(
            BroadCastMsgType, "Title", typeof(string), new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FTitle"
                }
            }, typeof(long));

        /// <summary>
        /// Registered the same way as Title, against the FContent column.
        /// </summary>
        public static readonly DynamicProperty ContentProperty = LocaleHelper.RegisterLocaleProperty(
            BroadCastMsgType, "Content", typeof(string), new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FContent"
                }
            }, typeof(long));

        public static readonly DynamicProperty SendTypeProperty = BroadCastMsgType.RegisterSimpleProperty(
            "SendType", typeof(int), null, false,
            new SimplePropertyAttribute
            {
                Alias = "FSendType"
            });

        public static readonly DynamicProperty MarkIdProperty = BroadCastMsgType.RegisterSimpleProperty(
            "MarkId", typeof(string), null, false,
            new SimplePropertyAttribute
            {
                Alias = "FMarkId"
            });

        /// <summary>
        /// There is no parameterless constructor, so a caller must supply a DynamicObject, usually
        /// one built from BroadCastMsgType.
        /// </summary>
        public BroadCastMsg(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Builds a new view around obj on each conversion, without checking that obj's type is
        /// BroadCastMsgType.
        /// </summary>
        public static implicit operator BroadCastMsg(DynamicObject obj)
        {
            return new BroadCastMsg(obj);
        }

        public long Id
        {
            get
            {
                // The cast unboxes, so a null stored value throws NullReferenceException and a
                // value boxed as any type other than long throws InvalidCastException.
                return (long)(IdProperty.GetValue(DataEntity));
            }
            set
            {
                IdProperty.SetValue(DataEntity, value);
            }
        }

        public DateTime FailureTime
        {
            get
            {
                // Unboxes in the same way, so a null failure time throws instead of reading as a
                // default date.
                return (DateTime)(FailureTimeProperty.GetValue(DataEntity));
            }
            set
            {
                FailureTimeProperty.SetValue(DataEntity, value);
            }
        }

        public LocaleValue Title
        {
            get { return (LocaleValue)TitleProperty.GetValue(DataEntity); }
            set { TitleProperty.SetValue(DataEntity, value); }
        }

        public LocaleValue Content
        {
            get { return (LocaleValue)ContentProperty.GetValue(DataEntity); }
            set { ContentProperty.SetValue(DataEntity, value); }
        }

        public int SendType
        {
            get
            {
                // Unboxes to int, matching the typeof(int) used when SendType was registered.
                return (int)(SendTypeProperty.GetValue(DataEntity));
            }
            set
            {
                SendTypeProperty.SetValue(DataEntity, value);
            }
        }

        public string MarkId
        {
            get
            {
                // A reference cast, so an unset MarkId reads as null instead of throwing.
                return (string)(MarkIdProperty.GetValue(DataEntity));
            }
            set
            {
                MarkIdProperty.SetValue(DataEntity, value);
            }
        }
    }
}
