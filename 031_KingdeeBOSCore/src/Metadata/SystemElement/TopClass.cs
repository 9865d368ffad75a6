/*
 * Presents a DynamicObject describing a product group as typed properties and manages the
 * subsystems filed under it. The subsystems live in the TopClass_SubSystem collection of the
 * wrapped object, and SubSystemList wraps that collection in a fresh view on each access. The add,
 * remove and lookup methods work through that view, matching subsystems by Id without regard to
 * case.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// 产品
    /// </summary>
    public class TopClass : DynamicObjectView
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public TopClass(DynamicObject obj) : base(obj)
        {
        }

        #region Implicit
        /// <summary>
        /// 隐式类型转化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator TopClass(DynamicObject obj)
        {
            // Wraps a DynamicObject in a new view so it can be used where a TopClass is expected.
            return new TopClass(obj);
        }
        #endregion

        #region Property
        /// <summary>
        /// id
        /// </summary>
        public string Id
        {
            get
            {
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
                // Convert.ToInt32 reads null as 0.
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
                // Visible and IsDefault are int flags; null reads as 0.
                return Convert.ToInt32(this.DataEntity["Visible"]);
            }
            set
            {
                this.DataEntity["Visible"] = value;
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue ToolTips
        {
            get
            {
                return (LocaleValue)this.DataEntity["ToolTips"];
            }
            set
            {
                this.DataEntity["ToolTips"] = value;
            }
        }

        /// <summary>
        /// 是否是默认显示
        /// </summary>
        public int IsDefault
        {
            get
            {
                return Convert.ToInt32(this.DataEntity["IsDefault"]);
            }
            set
            {
                this.DataEntity["IsDefault"] = value;
            }
        }

        /// <summary>
        ///  以身份归类的应用集合
        /// </summary>
        public DynamicObjectViewCollection<SubSystem> SubSystemList
        {
            get
            {
                // A new wrapper over the DataEntity's TopClass_SubSystem collection is built on
                // every read; this class keeps no list of its own.
                return new DynamicObjectViewCollection<SubSystem>((DynamicObjectCollection)this.DataEntity["TopClass_SubSystem"]);
            }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            get
            {
                // Convert.ToString returns an empty string for a null icon, so callers never get
                // null.
                return Convert.ToString(this.DataEntity["FIcon"]);
            }
            set
            {
                this.DataEntity["FIcon"] = value;
            }
        }

        /// <summary>
        /// 添加应用到应用集合
        /// </summary>
        /// <param name="subSystem"></param>
        /// <returns></returns>
        public bool AddSubSystem(SubSystem subSystem)
        {
            bool right = false;
            // The subsystem is added only if SubSystemList.Contains does not already report it;
            // true means it was added, false that it was already there.
            if (!this.SubSystemList.Contains(subSystem))
            {
                this.SubSystemList.Add(subSystem);
                right = true;
            }
            return right;
        }

        /// <summary>
        /// 删除应用
        /// </summary>
        /// <param name="subSysID"></param>
        /// <returns></returns>
        public bool RemoveSubSystem(string subSysID)
        {
            bool right = false;
            // Requires a non-null subSysID, since Equals is called on it.
            foreach (var subSys in this.SubSystemList)
            {
                // Ids match ignoring case, so "ABC" removes a subsystem with Id "abc".
                if (subSysID.Equals(subSys.Id, StringComparison.OrdinalIgnoreCase))
                {
                    this.SubSystemList.Remove(subSys);
                    right = true;
                    // Only the first match is removed, and the loop ends at once so it does not
                    // continue over the collection it just changed.
                    break;
                }
            }
            // false means no subsystem had that Id.
            return right;
        }

        /// <summary>
        /// 获取应用
        /// </summary>
        /// <param name="subSysID"></param>
        /// <returns></returns>
        public SubSystem GetSubSystem(string subSysID)
        {
            SubSystem currSubSys = null;
            foreach (var subSys in this.SubSystemList)
            {
                // Equals is called on each subsystem's Id, so every Id must be non-null; a null
                // subSysID simply matches nothing.
                if (subSys.Id.Equals(subSysID, StringComparison.OrdinalIgnoreCase))
                {
                    currSubSys = subSys;
                    break;
                }
            }
            // null when no subsystem matches.
            return currSubSys;
        }

        /// <summary>
        /// 运输转成字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Converts Name with LocaleValue's explicit conversion to string.
            return (string)this.Name;
        }
        #endregion
    }
}
