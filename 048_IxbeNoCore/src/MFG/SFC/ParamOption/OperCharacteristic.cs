using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 工艺路线-工序特性传参实体
    /// </summary>
    public class OperCharacteristic
    {
        /// <summary>
        /// 特性-类型-主序列
        /// </summary>
        public const string Code_SeqType_Main = "M";
        /// <summary>
        /// 特性-类型-并行序列
        /// </summary>
        public const string Code_SeqType_Parallel = "P";
        /// <summary>
        /// 特性-类型-替换序列
        /// </summary>
        public const string Code_SeqType_Alter = "A";
        /// <summary>
        /// 特性-类型-返投序列
        /// </summary>
        public const string Code_SeqType_Rework = "R";
        /// <summary>
        /// 特性-类型-未知
        /// </summary>
        public const string Code_Unknown = "Unknown";

        /// <summary>
        /// 特性字典 - Key_序列类型
        /// </summary>
        private const string Key_Feature_SeqType = "Key_Feature_SeqType";
        /// <summary>
        /// 特性字典 - Key_首工序
        /// </summary>
        private const string Key_Feature_FirstOper = "Key_Feature_FirstOper";
        /// <summary>
        /// 特性字典 - Key_末工序
        /// </summary>
        private const string Key_Feature_EndOper = "Key_Feature_EndOper";
        /// <summary>
        /// 特性字典 - Key_参考序列类型
        /// </summary>
        private const string Key_Feature_RefSeqType = "Key_Feature_RefSeq";
        /// <summary>
        /// 特性字典 - Key_其他特性
        /// </summary>
        private const string Key_Feature_Others = "Key_Feature_Others";
        /// <summary>
        /// 特性字典 - Key_参考序列号
        /// </summary>
        private const string Key_Value_RefSeq = "Key_Value_RefSeq";
        /// <summary>
        /// 特性字典 - Key_序列产出序号
        /// </summary>
        private const string Key_Value_SeqOut = "Key_Value_SeqOut";
        /// <summary>
        /// 特性字典 - Key_序列传入序号
        /// </summary>
        private const string Key_Value_SeqIn = "Key_Value_SeqIn";
        /// <summary>
        /// 特性字典 - Key_首工序序号
        /// </summary>
        private const string Key_Value_FirstOper = "Key_Value_FirstOper";
        /// <summary>
        /// 特性字典 - Key_末工序序号
        /// </summary>
        private const string Key_Value_EndOper = "Key_Value_EndOper";
        /// <summary>
        /// 特性字典 - Key_参考序列首工序序号
        /// </summary>
        private const string Key_Value_RefFirstOper = "Key_Value_RefFirstOper";
        /// <summary>
        /// 特性字典 - Key_参考序列末工序序号
        /// </summary>
        private const string Key_Value_RefEndOper = "Key_Value_RefEndOper";
        /// <summary>
        /// 特性字典 - Key_是否必报
        /// </summary>
        private const string Key_Value_IsMustReport = "Key_Value_IsMustReport";
        /// <summary>
        /// 特性字典 - Key_是否入库
        /// </summary>
        private const string Key_Value_IsStoreInPoint = "Key_Value_IsStoreInPoint";
        /// <summary>
        /// 特性字典 - Key_检验方式
        /// </summary>
        private const string Key_Value_CheckType = "Key_Value_CheckType";

        /// <summary>
        /// 特性字典
        /// </summary>
        private Dictionary<string,object> Character
        {
            // Holds every feature under a fixed key, filled with defaults in the constructor. The
            // typed getters cast the stored object, so a value of another type throws.
            get;set;
        }
        /// <summary>
        /// 特性 - 序列类型
        /// </summary>
        public string Feature_SeqType
        {
            // Reads Code_Unknown until SetSeqTypeFeature is called.
            get { return (string)Character[Key_Feature_SeqType]; }
        }
        /// <summary>
        /// 特性 - 首工序
        /// </summary>
        public string Feature_FirstOper
        {
            get { return (string)Character[Key_Feature_FirstOper]; }
        }
        /// <summary>
        /// 特性 - 末工序
        /// </summary>
        public string Feature_EndOper
        {
            get { return (string)Character[Key_Feature_EndOper]; }
        }
        /// <summary>
        /// 特性 - 参考序列类型
        /// </summary>
        public string Feature_RefSeqType
        {
            get { return (string)Character[Key_Feature_RefSeqType]; }
        }
        /// <summary>
        /// 数据 - 参考序列号
        /// </summary>
        public string Value_RefSeq
        {
            get { return (string)Character[Key_Value_RefSeq]; }
        }
        /// <summary>
        /// 数据 - 序列产出序号
        /// </summary>
        public int Value_SeqOut
        {
            // Returns 0 until set; unboxing needs the stored value to be an int, which the typed
            // setter guarantees.
            get { return (int)Character[Key_Value_SeqOut]; }
        }
        /// <summary>
        /// 数据 - 序列传入序号
        /// </summary>
        public int Value_SeqIn
        {
            get { return (int)Character[Key_Value_SeqIn]; }
        }
        /// <summary>
        /// 数据 - 首工序序号
        /// </summary>
        public int Value_FirstOper
        {
            get { return (int)Character[Key_Value_FirstOper]; }
        }
        /// <summary>
        /// 数据 - 末工序序号
        /// </summary>
        public int Value_EndOper
        {
            get { return (int)Character[Key_Value_EndOper]; }
        }
        /// <summary>
        /// 数据 - 参考序列首工序序号
        /// </summary>
        public int Value_RefFirstOper
        {
            get { return (int)Character[Key_Value_RefFirstOper]; }
        }
        /// <summary>
        /// 数据 - 参考序列末工序序号
        /// </summary>
        public int Value_RefEndOper
        {
            get { return (int)Character[Key_Value_RefEndOper]; }
        }
        /// <summary>
        /// 数据 - 是否必报
        /// </summary>
        public bool Value_IsMustReport
        {
            // Returns true until set.
            get { return (bool)Character[Key_Value_IsMustReport]; }
        }
        /// <summary>
        /// 数据 - 是否入库
        /// </summary>
        public bool Value_IsStoreInPoint
        {
            get { return (bool)Character[Key_Value_IsStoreInPoint]; }
        }
        /// <summary>
        /// 数据 - 检验方式
        /// </summary>
        public string Value_CheckType
        {
            // Returns "1" until SetCheckType is called.
            get { return (string)Character[Key_Value_CheckType]; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OperCharacteristic()
        {
            // Add throws on a duplicate key, so every key constant must stay distinct.
            // Key_Feature_RefSeqType and Key_Value_RefSeq hold different strings, which keeps them
            // apart.
            Character = new Dictionary<string, object>();
            Character.Add(Key_Feature_SeqType, Code_Unknown);
            Character.Add(Key_Feature_RefSeqType, Code_Unknown);
            Character.Add(Key_Feature_FirstOper, Code_Unknown);
            Character.Add(Key_Feature_EndOper, Code_Unknown);
            Character.Add(Key_Value_RefSeq, Code_Unknown);
            Character.Add(Key_Value_FirstOper, 0);
            Character.Add(Key_Value_EndOper, 0);
            Character.Add(Key_Value_SeqIn, 0);
            Character.Add(Key_Value_SeqOut, 0);
            Character.Add(Key_Value_RefFirstOper, 0);
            Character.Add(Key_Value_RefEndOper, 0);
            // Key_Feature_Others has a setter but no getter in this class.
            Character.Add(Key_Feature_Others, Code_Unknown);
            Character.Add(Key_Value_IsMustReport, true);
            Character.Add(Key_Value_IsStoreInPoint, true);
            // The default check type is the string "1", unlike the other text features, which
            // default to Code_Unknown.
            Character.Add(Key_Value_CheckType, "1");
        }
        /// <summary>
        /// 设置特性 - 首工序
        /// </summary>
        /// <param name="FeatureCode"></param>
        public void SetFirstOperFeature(string FeatureCode)
        {
            // The indexer overwrites the default, so setters may be called in any order and more
            // than once; the last call wins.
            Character[Key_Feature_FirstOper] = FeatureCode;
        }
        /// <summary>
        /// 设置特性 - 末工序
        /// </summary>
        /// <param name="FeatureCode"></param>
        public void SetEndOperFeature(string FeatureCode)
        {
            Character[Key_Feature_EndOper] = FeatureCode;
        }
        /// <summary>
        /// 设置特性 - 其他
        /// </summary>
        /// <param name="FeatureCode"></param>
        public void SetOtherFeature(string FeatureCode)
        {
            // Stored under Key_Feature_Others, which no getter here reads.
            Character[Key_Feature_Others] = FeatureCode;
        }
        /// <summary>
        /// 设置特性 - 序列类型
        /// </summary>
        /// <param name="FeatureCode"></param>
        public void SetSeqTypeFeature(string FeatureCode)
        {
            Character[Key_Feature_SeqType] = FeatureCode;
        }
        /// <summary>
        /// 设置特性 - 参考序列类型
        /// </summary>
        /// <param name="FeatureCode"></param>
        public void SetRefSeqTypeFeature(string FeatureCode)
        {
            Character[Key_Feature_RefSeqType] = FeatureCode;
        }
        /// <summary>
        /// 设置数据 - 参考序列号
        /// </summary>
        /// <param name="RefSeqNumber"></param>
        public void SetRefSeqNumber(string RefSeqNumber)
        {
            Character[Key_Value_RefSeq] = RefSeqNumber;
        }
        /// <summary>
        /// 设置数据 - 序列传入序号
        /// </summary>
        /// <param name="SeqInNumber"></param>
        public void SetSeqInNumber(int SeqInNumber)
        {
            Character[Key_Value_SeqIn] = SeqInNumber;
        }
        /// <summary>
        /// 设置数据 - 序列产出序号
        /// </summary>
        /// <param name="SeqOutNumber"></param>
        public void SetSeqOutNumber(int SeqOutNumber)
        {
            Character[Key_Value_SeqOut] = SeqOutNumber;
        }
        /// <summary>
        /// 设置数据 - 首工序序号
        /// </summary>
        /// <param name="FirstOperNumber"></param>
        public void SetFirstOperNumber(int FirstOperNumber)
        {
            Character[Key_Value_FirstOper] = FirstOperNumber;
        }
        /// <summary>
        /// 设置数据 - 末工序序号
        /// </summary>
        /// <param name="EndOperNumber"></param>
        public void SetEndOperNumber(int EndOperNumber)
        {
            Character[Key_Value_EndOper] = EndOperNumber;
        }
        /// <summary>
        /// 设置数据 - 参考序列首工序序号
        /// </summary>
        /// <param name="RefFirstOperNumber"></param>
        public void SetRefFirstOperNumber(int RefFirstOperNumber)
        {
            Character[Key_Value_RefFirstOper] = RefFirstOperNumber;
        }
        /// <summary>
        /// 设置数据 - 参考序列末工序序号
        /// </summary>
        /// <param name="RefEndOperNumber"></param>
        public void SetRefEndOperNumber(int RefEndOperNumber)
        {
            Character[Key_Value_RefEndOper] = RefEndOperNumber;
        }
        /// <summary>
        /// 设置数据 - 是否必报
        /// </summary>
        /// <param name="isMustReport"></param>
        public void SetIsMustReport(bool isMustReport)
        {
            Character[Key_Value_IsMustReport] = isMustReport;
        }
        /// <summary>
        /// 设置数据 - 是否入库
        /// </summary>
        /// <param name="isStoreInPoint"></param>
        public void SetIsStoreInPoint(bool isStoreInPoint)
        {
            Character[Key_Value_IsStoreInPoint] = isStoreInPoint;
        }
        /// <summary>
        /// 设置数据 - 检验方式
        /// </summary>
        /// <param name="checkType"></param>
        public void SetCheckType(string checkType)
        {
            Character[Key_Value_CheckType] = checkType;
        }

    }
}
