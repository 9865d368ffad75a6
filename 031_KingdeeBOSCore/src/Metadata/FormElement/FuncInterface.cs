using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ServicePlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 功能接口动态视图
    /// </summary>
    public class FuncInterface : DynamicObjectView
    {
        /// <summary>
        /// 实例化<see cref="FuncInterface"/>一个新的视图查看器。
        /// </summary>
        /// <param name="obj">动态实体数据对象。</param>
        public FuncInterface(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// 在实体数据对象<see cref="DynamicObject"/>与动态视图<see cref="FuncInterface"/>之间实现隐式转换。
        /// </summary>
        /// <param name="obj">动态实体数据对象。</param>
        public static implicit operator FuncInterface(DynamicObject obj)
        {
            // A null row converts to null instead of a view that wraps nothing.
            if (obj == null)
                return null;
            return new FuncInterface(obj);
        }
        #region 动态属性集

        /// <summary>
        /// 标识（映射到 <see cref="FId"/>）
        /// </summary>
        public Int64 Id
        {
            // Convert.ToInt64 accepts any numeric stored type, and a null value yields 0. Exists
            // treats 0 as no function.
            get { return Convert.ToInt64(DataEntity["Id"]); }
        }

        /// <summary>
        /// 编码（映射到 <see cref="FNumber"/>）
        /// </summary>
        public String Number
        {
            // ToString on the stored value throws NullReferenceException when Number is null.
            // MetaCheckClass below behaves the same way.
            get { return DataEntity["Number"].ToString(); }
        }

        /// <summary>
        /// 名称（映射到 <see cref="FName"/>）
        /// </summary>
        public LocaleValue Name
        {
            get { return (LocaleValue)DataEntity["Name"]; }
        }

        /// <summary>
        /// 描述（映射到 <see cref="FDescription"/>）
        /// </summary>
        public LocaleValue Description
        {
            get { return (LocaleValue)DataEntity["Description"]; }
        }

        /// <summary>
        /// 功能类型-元数据审核类（映射到 <see cref="FMetaCheckClass"/>）
		/// 功能类型-元数据审核类路径，MetaCheck.DesignTimeCheck.MetaCheckServicePlugIn,Kingdee.BOS.App.Core
        /// </summary>
        public String MetaCheckClass
        {
            get { return DataEntity["MetaCheckClass"].ToString(); }
        }

        /// <summary>
        /// 选择(此属性不在数据库映射，查询的时候后台赋值,表示对象是否关联到此功能授权)
        /// </summary>
        public Boolean Select { get; set; }

        /// <summary>
        /// 插件接口实例类
        /// </summary>
        public IFuncInterfacePlugIn PlugInInstance { get; set; }
        #endregion

    }
}
