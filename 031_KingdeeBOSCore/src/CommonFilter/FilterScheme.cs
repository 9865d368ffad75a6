/*
 * Wraps a DynamicObject as a typed filter scheme whose properties read and write DataEntity keys
 * directly. SchemeDisplayName chooses the text a user sees: localized labels for the built-in
 * default names, then the description, then the raw name, each with SchemeExtendName appended.
 * CreateAsaTreeNode and the static CreateNewDefaultSchemeTreeNode turn a scheme, or the built-in
 * default, into a flat root-level tree node for a scheme list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Collections.Generic;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class FilterScheme : DynamicObjectView
    {
        private DynamicObjectViewCollection<FilterSchemeEntry> _SchemeEntryList;

        public FilterScheme(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Each conversion builds a new wrapper around the same DynamicObject, so edits through
        /// either wrapper change the one underlying object.
        /// </summary>
        public static implicit operator FilterScheme(DynamicObject obj)
        {
            return new FilterScheme(obj);
        }

        public String Id
        {
            get
            {
                return (String)DataEntity["Id"];
            }
            set
            {
                DataEntity["Id"] = value;
            }
        }

        public String FormId
        {
            get
            {
                return (String)DataEntity["FFormId"];
            }
            set
            {
                DataEntity["FFormId"] = value;
            }
        }

        public String SchemeName
        {
            get
            {
                return (String)DataEntity["FSchemeName"];
            }
            set
            {
                DataEntity["FSchemeName"] = value;
            }
        }

        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)DataEntity["FSchemeDescription"];
            }
            set
            {
                DataEntity["FSchemeDescription"] = value;
            }
        }

        public bool IsShare
        {
            get
            {
                // Unboxing requires a stored bool; a null value would make this cast throw. The
                // other bool properties follow the same rule.
                return (bool)DataEntity["FIsShare"];
            }
            set
            {
                DataEntity["FIsShare"] = value;
            }
        }

        public long UserId
        {
            get
            {
                // Convert.ToInt64 turns a null stored value into 0 rather than throwing.
                return Convert.ToInt64(DataEntity["FUserID"]);
            }
            set
            {
                DataEntity["FUserID"] = value;
            }
        }

        public int Seq
        {
            get
            {
                // Seq is optional in the dynamic type. Without it the getter returns 0 and the
                // setter does nothing.
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("Seq"))
                    return Convert.ToInt32(DataEntity["Seq"]);
                else return 0;
            }
            set
            {
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("Seq"))
                    DataEntity["Seq"] = value;
            }
        }

        [Obsolete("此属性已经不再使用")]
        public bool IsNextEntryScheme
        {
            get
            {
                return (bool)DataEntity["FNextEntryScheme"];
            }
            set
            {
                DataEntity["FNextEntryScheme"] = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return (bool)DataEntity["FIsDefault"];
            }
            set
            {
                DataEntity["FIsDefault"] = value;
            }
        }

        public bool IsHide
        {
            get
            {
                return (bool)DataEntity["FIsHide"];
            }
            set
            {
                DataEntity["FIsHide"] = value;
            }
        }

        [SimpleProperty(DbType = DbType.Xml)]
        public string Scheme
        {
            get
            {
                return (String)DataEntity["Scheme"];
            }
            set
            {
                DataEntity["Scheme"] = value;
            }
        }

        public string ShareUser
        {
            get
            {
                // Uses as instead of a cast, so a null or non-string value reads as null instead
                // of throwing.
                return DataEntity["FShareUser"] as string;
            }
            set
            {
                DataEntity["FShareUser"] = value;
            }
        }

        /// <summary>
        /// Loaded from resources on every access, so the text follows the current language.
        /// </summary>
        private static String defualtName
        {
            get
            {
                return ResManager.LoadKDString("默认方案", "002130000004902", SubSystemType.BOS, new object[0]);
            }
        }

        public string SchemeExtendName { get; set; }

        /// <summary>
        /// Order of resolution: when IsDefault is true, any of the three built-in default names
        /// shows the localized default label. The custom default name shows the personal label
        /// whether or not IsDefault is set. Otherwise the description is used, then SchemeName,
        /// each followed by SchemeExtendName. For example, SchemeName "A" with no description and a
        /// null extension gives "A".
        /// </summary>
        public String SchemeDisplayName
        {
            get
            {
                if (IsDefault)
                {
                    if (StringUtils.EqualsIgnoreCase(SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME))
                    {
                        return defualtName;
                    }
                    // SchemeName旧数据可能为“默认方案_预置”，在附件显示时默认为“默认方案”
                    if (StringUtils.EqualsIgnoreCase(SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET))
                    {
                        return defualtName;
                    }
                    else if (StringUtils.EqualsIgnoreCase(SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_PRESET_ENT))
                    {
                        return defualtName;
                    }
                }

                if (StringUtils.EqualsIgnoreCase(SchemeName, SchemeEntity.DEFAULT_SCHEME_NAME_CUSTOM))
                    return ResManager.LoadKDString("默认方案（个人）", "002130030032844", SubSystemType.BOS, new object[0]);

                // A description whose text is blank or whitespace is skipped, so the raw
                // SchemeName is shown instead.
                if (Description != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Description.ToString()))
                {
                    return Description.ToString() + SchemeExtendName;
                }
                return SchemeName + SchemeExtendName;
            }

        }

        /// <summary>
        /// The node is always a root-level leaf (parentid "0") with an empty child list, labelled
        /// with the resolved display name.
        /// </summary>
        public TreeNode CreateAsaTreeNode()
        {
            TreeNode node = new TreeNode()
            {
                id = Id,
                text = SchemeDisplayName,
                cls = "leaf",
                parentid = "0",
                children = new List<TreeNode>()
            };
            return node;
        }

        /// <summary>
        /// 新建一个默认方案节点
        /// </summary>
        /// <returns></returns>
        public static TreeNode CreateNewDefaultSchemeTreeNode()
        {
            // Uses the fixed default id and label rather than any stored scheme, so it can be
            // built without a DataEntity.
            TreeNode node = new TreeNode()
            {
                id = SchemeEntity.DEFAULT_SCHEME_ID,
                text = defualtName,
                cls = "leaf",
                parentid = "0",
                children = new List<TreeNode>()
            };
            return node;
        }
    }
}
