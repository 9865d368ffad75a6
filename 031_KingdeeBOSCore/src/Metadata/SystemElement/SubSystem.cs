/*
 * Presents a DynamicObject describing one subsystem as typed properties, reading and writing its
 * fields by string key without declaring a schema of its own. Which keys exist is set by whoever
 * built the DynamicObject; this class only reads and writes them. TopClassID chooses between two
 * storage keys depending on what TopClassId currently holds.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// 子系统功能
    /// </summary>
    public class SubSystem : DynamicObjectView
    {
        #region Implicit
        /// <summary>
        /// 隐式类型转化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator SubSystem(DynamicObject obj)
        {
            // Lets a DynamicObject be used directly where a SubSystem is expected by wrapping it
            // in a new view.
            return new SubSystem(obj);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public SubSystem(DynamicObject obj) : base(obj)
        {
        }
        #endregion

        #region Property
        /// <summary>
        /// 支持的语言
        /// </summary>
        public List<int> Loadlanguages { get; private set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string TopClassID
        {
            get
            {
                // When TopClassId is null or holds a referenced DynamicObject, the group id is
                // read from TopClassId_Id; only a plain value in TopClassId is returned directly.
                if (this.DataEntity["TopClassId"] == null || this.DataEntity["TopClassId"] is DynamicObject)
                    return (string)this.DataEntity["TopClassId_Id"];
                return (string)this.DataEntity["TopClassId"];
            }
            set
            {
                // Uses the same test as the getter so a value written here is read back from the
                // same key; for example, if TopClassId holds a DynamicObject, the new id goes to
                // TopClassId_Id and the object itself is left untouched.
                if (this.DataEntity["TopClassId"] == null || this.DataEntity["TopClassId"] is DynamicObject)
                    this.DataEntity["TopClassId_Id"] = value;
                else
                    this.DataEntity["TopClassId"] = value;
            }
        }
        /// <summary>
        /// id
        /// </summary>
        public string Id
        {
            get
            {
                // Plain cast, so the stored value must be a string or null.
                return (string)this.DataEntity["Id"];
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                return (LocaleValue)this.DataEntity["Name"];
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq
        {
            get
            {
                // Convert.ToInt32 turns null into 0 and accepts other numeric types.
                return Convert.ToInt32(this.DataEntity["Seq"]);
            }
            set
            {
                this.DataEntity["Seq"] = value;
            }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public int Visible
        {
            get
            {
                // Stored and returned as an int flag rather than a bool; null reads as 0.
                return Convert.ToInt32(this.DataEntity["Visible"]);
            }
            set
            {
                this.DataEntity["Visible"] = value;
            }
        }

        /// <summary>
        /// 是否默认显示
        /// </summary>
        public int IsDefault
        {
            get
            {
                // Same int flag handling as Visible.
                return Convert.ToInt32(this.DataEntity["IsDefault"]);
            }
            set
            {
                this.DataEntity["IsDefault"] = value;
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)this.DataEntity["Description"];
            }
            set
            {
                this.DataEntity["Description"] = value;
            }
        }
        /// <summary>
        /// 显示号码
        /// </summary>
        public string Number
        {
            get
            {
                return (string)this.DataEntity["Number"];
            }
            set
            {
                this.DataEntity["Number"] = value;
            }
        }

        /// <summary>
        /// 展现形式（FShowFormID）
        /// </summary>
        public string ShowFormID
        {
            get
            {
                // A missing form id is returned as an empty string rather than null.
                if (this.DataEntity["FShowFormID"] != null)
                    return (string)this.DataEntity["FShowFormID"];
                else
                    return string.Empty;
            }
            set
            {
                this.DataEntity["FShowFormID"] = value;
            }
        }

        /// <summary>
        /// 映射到SCC MetaResource的目录
        /// </summary>
        public string MapSCCMetaFolder
        {
            get
            {
                // Unlike ShowFormID, a null value is returned as null.
                return (string)this.DataEntity["FMapSCCMetaFolder"];
            }
            set
            {
                this.DataEntity["FMapSCCMetaFolder"] = value;
            }
        }
        #endregion
    }
}
