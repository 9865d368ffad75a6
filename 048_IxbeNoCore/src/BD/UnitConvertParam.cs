using System.Collections.Generic;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 换算的请求参数
    /// </summary>
    public class UnitConvertParam
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isAllFields">是否显示所有列</param>
        public UnitConvertParam(bool isAllFields = true)
        {
            // 127 sets the low seven bits, which turns on every output field flag at once when all
            // fields are requested.
            if (isAllFields)
            {
                ShowFieldCondition = 127;
            }
            else
            {
                ShowFieldCondition = 0;
            }
            IsMasterId = false;
        }

        /// <summary>
        /// 是否使用物料MasterId查询，bos源码让使用false,但是大部分原因都固化了物料ID若启用使用MasterId，物料，文件版本，计量单位三者唯一索引必须处理
        /// </summary>
        public bool IsMasterId { get; set; }

        /// <summary>
        /// 表名，若字段显示增加时，增加数据库所有关联该单据的关键单据标识
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 作用于外键时的别名,适用于四级表同单据包含三种单位的需求，若字段字段显示增加时，增加数据库所有关联该单据的关键单据标识
        /// </summary>
        public string TableNameAlias { get; set; }

        /// <summary>
        /// 表主键名
        /// </summary>
        public string TablePrimaryKey { get; set; }
        
        /// <summary>
        /// 物料外键字段名 
        /// </summary>
        public string MaterialFieldName { get; set; }

        /// <summary>
        /// 源始单位外键列名
        /// </summary>
        public string SrcUnitFieldName { get; set; }

        /// <summary>
        /// 目标单位外键列名
        /// </summary>
        public string DstUntiFieldName { get; set; }

        /// <summary>
        /// 其他外键列名集合，物料组织信息附属等
        /// </summary>
        public IEnumerable<string> OtherFieldName { get; set; }

        /// <summary>
        /// 显示字段的条件
        /// </summary>
        private long ShowFieldCondition { get; set; }

        /// <summary>
        /// 主表过滤条件
        /// </summary>
        public string MainTableFilter { get; set; }

        /// <summary>
        /// 删除输出字段
        /// </summary>
        /// <param name="fieldName"></param>
        public void RemoveField(Enums.Enu_UnitConvertShowField fieldName)
        {
           // Subtracting only the bits that are set clears the flag, and does nothing if it is
           // already off. For example, 127 with flag 4 becomes 123, and removing flag 4 again
           // still leaves 123.
           ShowFieldCondition = ShowFieldCondition - (ShowFieldCondition & (long)fieldName);
        }

        /// <summary>
        /// 添加输出字段
        /// </summary>
        /// <param name="fieldName"></param>
        public void AddShowField(Enums.Enu_UnitConvertShowField fieldName)
        {
            ShowFieldCondition = ShowFieldCondition | (long)fieldName;
        }

        /// <summary>
        /// 是否包含该输出字段
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public bool ContainsField(Enums.Enu_UnitConvertShowField fieldName)
        {
            // True only when every bit of the flag is set, so a combined flag needs all of its
            // parts.
            return ((ShowFieldCondition & (long)fieldName) == (long)fieldName);
        }
    }

    /// <summary>
    /// 单位换算Sql项联接项
    /// </summary>
    public class UnitConvertSqlItem
    {
        public string Rate { get; set;}

        public string JoinString { get; set;}

        public string RateNum{ get; set;}

        public string RateNom{ get; set;}

        public string RoundType{ get; set;}
        public string Precision{ get; set;}
        public string ConvertType{ get; set;}
        public string IsGroup { get; set; }
    }

    /// <summary>
    /// 批量更新中更新数据库相关项
    /// </summary>
    public class UpdateUnitRateItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateUnitRateItem()
        {
            // UnitIds is not created here, unlike MaterialIds, so it stays null until a caller
            // sets it.
            MaterialIds = new List<long>();
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 目标单位字段值
        /// </summary>
        public string DestUnit { get; set; }

        /// <summary>
        /// 更新字段分值
        /// </summary>
        public string RateNum { get; set; }

        /// <summary>
        /// 更新字段分母
        /// </summary>
        public string RateNom { get; set; }

        /// <summary>
        /// 物料键值数组集合
        /// </summary>
        public List<long> MaterialIds { get; set; }

        /// <summary>
        /// 换算主键编号
        /// </summary>
        public List<long> UnitIds { get; set; }
    }

    /// <summary>
    /// 单位换算参数，BatchConvert方法的第二个参数
    /// </summary>
    public class BatchConvertArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BatchConvertArgs()
        {
            // Field names default to empty strings, but srcQtyField and destQtyField are left
            // null.
            this.MaterialField = string.Empty;
            this.SrcUnitField = string.Empty;
            this.DstUntiField = string.Empty;
            this.Option=new Dictionary<string,string>();
        }
        /// <summary>
        /// 物料字段
        /// </summary>
        public string MaterialField { get; set; }

        /// <summary>
        /// 源始单位字段
        /// </summary>
        public string SrcUnitField { get; set; }

        /// <summary>
        /// 目标单位字段
        /// </summary>
        public string DstUntiField { get; set; }

        /// <summary>
        /// 源始数量字段
        /// </summary>
        public string srcQtyField { get; set; }

        /// <summary>
        /// 目标数量字段
        /// </summary>
        public string destQtyField { get; set; }

        /// <summary>
        /// 换算选项（由选项类型(UnitConvertParam)指定）。
        /// 若物料属性维度为物料+源始单位+目标单位时，需要提供物料字段名；
        /// 若设置【目标单位启用系数】，需要提供【目标单位启用系数字段名=DestUniteConvertField】；
        /// 若启用换算精度,需要提供【目标单位系数换算精度字段名=DestUniteConvertQtyField】
        /// </summary>
        public Dictionary<string,string> Option { get; set; }
    }
}
