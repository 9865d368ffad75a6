/*
 * Constants for formula calculation: a time-unit id, operator and separator characters,
 * activity-related values, and form and field names for formula elements. CONST_Activity keeps its
 * field suffixes private and exposes them only through builder methods that produce keys such as
 * Activity1BaseQty; it also holds fixed activity ids and MaxCount. CONST_FormulaElement lists form
 * ids and quantity field names as plain strings.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class FormulaCalcConst
    {
        public const long MinTimeUnitId = 80505; //最小时间单位的系统内码
        /// <summary>
        /// Holds the same seven characters that OperatorConst defines one by one: plus, minus,
        /// multiply, divide, both parentheses and comma.
        /// </summary>
        public static char[] OperChar = new char[] { '+', '-', '*', '/', '(', ')', ',' };
        
        /// <summary>
        /// Builds the field keys for one activity slot by joining "Activity", the slot number and a
        /// field suffix, with no range check on the number.
        /// </summary>
        public static class CONST_Activity
        {
            //作业的表类型编码
            public const string TypeNmuber = "10";
            //作业的实体编码
            private const string Activity = "Activity";
            //作业的Id标识
            private const string ID = "Id_Id";
            //工作标准工时
            private const string UnitQty = "BaseQty";
            //实际工时
            private const string Qty = "Qty";
            //工时计算公式Id
            private const string FormulaId = "FormulaId_Id";
            //实际工时公式Id
            private const string RepFormulaId = "RepFormulaId_Id";
            //时间单位
            private const string UnitId = "UnitId_Id";
            //定额作业准备时间：内码&编码&名称
            public const long PrepareActivityId = 40380;

            //定额作业处理时间：内码&编码&名称
            public const long ProcessActivityId = 40381;
            
            //定额作业后道时间：内码&编码&名称
            public const long RemoveActivityId = 40382;
            //最大作业顺序数
            public const int MaxCount = 6;
            //构建Id常量字符串
            public static string BuildIdConst(int index)
            {
                // Example: BuildIdConst(2) gives "Activity2Id_Id", and index 0 gives
                // "Activity0Id_Id".
                return string.Format("{0}{1}{2}",Activity, index,ID);
            }
            //构建工作标准工时常量字符串
            public static string BuildUnitQtyConst(int index)
            {
                // Example: BuildUnitQtyConst(3) gives "Activity3BaseQty".
                return string.Format("{0}{1}{2}", Activity, index, UnitQty);
            }

            //构建实际工时常量字符串
            public static string BuildQtyConst(int index)
            {
                // Example: BuildQtyConst(4) gives "Activity4Qty".
                return string.Format("{0}{1}{2}", Activity, index,Qty);
            }

            //构建时间公式Id常量字符串
            public static string BuildFormulaIdConst(int index)
            {
                return string.Format("{0}{1}{2}", Activity, index, FormulaId);
            }

            //构建实际时间公式Id常量字符串
            public static string BuildRepFormulaIdConst(int index)
            {
                // Example: BuildRepFormulaIdConst(1) gives "Activity1RepFormulaId_Id".
                return string.Format("{0}{1}{2}", Activity, index, RepFormulaId);
            }
            //构建时间单位Id常量字符串
            public static string BuildUnitIdConst(int index)
            {
                // Example: BuildUnitIdConst(6) gives "Activity6UnitId_Id".
                return string.Format("{0}{1}{2}", Activity, index, UnitId);
            }
        }

        /// <summary>
        /// 公式元素常量
        /// </summary>
        public static class CONST_FormulaElement
        {
            public const string SFC_OperationPlanning = "SFC_OperationPlanning";//工序计划单
            public const string SFC_OperationReport = "SFC_OperationReport";//工序计划汇报单
            public const string StrBaseBatch = "BaseBatch";//基本数量
            public const string StrOperQty = "OperQty";//计划数量
            public const string StrRealSplitQty = "RealSplitQty";//实际分批数
            public const string StrQualifiedQty = "QualifiedQty";//合格数
            public const string StrUnqualifiedQty = "UnqualifiedQty";//报废数
            public const string StrReTransOutQty = "ReTransOutQty";//委外返工数
            public const string StrQuaQty = "QuaQty";
            public const string StrFailQty = "FailQty";
            public const string StrReworkQty = "ReworkQty";
        }
    }

}
