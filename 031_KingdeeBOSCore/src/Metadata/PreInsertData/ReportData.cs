/*
 * Report registration record used as preset insert data. SetValue copies the F-prefixed columns of
 * a DynamicObject row into typed properties. BuildDynamicObject writes the same properties back
 * under the same column names on top of the object the base class builds. Both methods use the
 * same nine column names, so a row read with SetValue and rebuilt with BuildDynamicObject carries
 * the same values, apart from the conversions noted below.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 报表数据包
    /// </summary>
    [Serializable]
    public class ReportData : AbstractPreInsertData
    {
        /// <summary>
        /// 报表Id
        /// </summary>
        [SimpleProperty]
        public String ReportId { get; set; }

        /// <summary>
        /// 报表注册单Id
        /// </summary>
        [SimpleProperty]
        public String BillFormId { get; set; }

        /// <summary>
        /// 子系统名称
        /// </summary>
        [SimpleProperty]
        public String SubSystemId { get; set; }

        /// <summary>
        /// 用户自定义
        /// </summary>
        [SimpleProperty]
        public String UserDefine { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [SimpleProperty]
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 报表类型
        /// </summary>
        [SimpleProperty]
        public String ReportType { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [SimpleProperty]
        public String CreateId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SimpleProperty]
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 默认查看报表
        /// </summary>
        [SimpleProperty]
        public String SelectedPage { get; set; }

        /// <summary>
        /// 设置动态对象的值（将动态对象的值绑定到实体）
        /// </summary>
        /// <param name="dynamicObject"></param>
        public override void SetValue(DynamicObject dynamicObject)
        {
            // Each string column except FSELECTEDPAGE is read with ToString() and no null check,
            // so a null value in any of them throws NullReferenceException.
            ReportId = dynamicObject["FREPORTID"].ToString();
            BillFormId = dynamicObject["FBILLFORMID"].ToString();
            SubSystemId = dynamicObject["FSUBSYSTEMID"].ToString();
            UserDefine = dynamicObject["FUSERDEFINE"].ToString();
            // Convert.ToDateTime returns DateTime.MinValue for a null value; any other value must
            // be convertible to a date or the call throws.
            ModifyTime = Convert.ToDateTime(dynamicObject["FMODIFYTIME"]);
            ReportType = dynamicObject["FREPORTTYPE"].ToString();
            CreateId = dynamicObject["FCREATEID"].ToString();
            CreateDateTime = Convert.ToDateTime(dynamicObject["FCREATEDATETIME"]);
            // FSELECTEDPAGE is the one column allowed to be null: a null value becomes
            // String.Empty, so a rebuilt object carries "" rather than null.
            SelectedPage = dynamicObject["FSELECTEDPAGE"]!=null? dynamicObject["FSELECTEDPAGE"].ToString() : String.Empty;
        }

        /// <summary>
        /// 构建动态实体
        /// </summary>
        /// <param name="dynamicObjectType"></param>
        /// <returns></returns>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            // The base class creates the object from the given type first. The assignments below
            // overwrite only these nine columns, so anything else the base sets is kept unless it
            // uses one of these names.
            DynamicObject dynamicObject = base.BuildDynamicObject(dynamicObjectType);
            dynamicObject["FREPORTID"] = ReportId;
            dynamicObject["FBILLFORMID"] = BillFormId;
            dynamicObject["FSUBSYSTEMID"] = SubSystemId;
            dynamicObject["FUSERDEFINE"] = UserDefine;
            dynamicObject["FMODIFYTIME"] = ModifyTime;
            dynamicObject["FREPORTTYPE"] = ReportType;
            dynamicObject["FCREATEID"] = CreateId;
            dynamicObject["FCREATEDATETIME"] = CreateDateTime;
            dynamicObject["FSELECTEDPAGE"] = SelectedPage;
            return dynamicObject;
        }
    }
}
