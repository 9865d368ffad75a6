/*
 * Defines a serializable business-tip definition that converts to and from a DynamicObject data
 * row, and a serializable survey record about whether a tip helped. Load reads the header fields
 * and the BOS_BIZTIPS_ENTRY rows into Levels, which is keyed by stack-trace level. FillIn writes
 * the same data back with freshly generated keys. GetTipsInfo picks the entry for a requested
 * level and merges runtime details from a caller's default. CreateUnhit builds a tip for a code
 * with no stored definition, puts clones of one formatted entry under the Dev, DBG and Biz levels,
 * and replaces the header description with capped machine, source and call-stack text. The survey
 * class follows the same Load and FillIn pattern, trimming text to fixed lengths before writing,
 * and all row access goes through KDBizTipsUtils helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BizTipsInfo
{
    #region 业务提示

    /// <summary>
    /// Holds one tip definition: header fields shared by all levels, plus Levels, which gives each
    /// stack-trace level its own message and description.
    /// </summary>
    [Serializable]
    [DataContract]
    public class KDBizTipsInfos : IBizTipsInfos
    {
        /// <summary>
        /// Cap for Name and each level's Message: GetLimitStr cuts longer text to 197 characters
        /// plus "...", so the result is exactly 200 characters.
        /// </summary>
        private const Int32 C_NameLenLimit = 200;
        /// <summary>
        /// Cap for each level's Description in CreateUnhit, applied the same way (997 characters
        /// plus "...").
        /// </summary>
        private const Int32 C_DescLenLimit = 1000;
        /// <summary>
        /// 有信号
        /// </summary>
        public const string C_UPDATE_FLAG_KEY = "__KD_BOS_UPDATE_FLAG";
        /// <summary>
        /// Starts the header line that FillinStackInfo writes, followed by the machine name and the
        /// IP address from the message arguments.
        /// </summary>
        public const string C_StackInfo_Title = "--Stack Info--";
        public const string C_Cache_Tag = "BOS_BizTips";
        /// <summary>
        /// 是否强制更新 (提示情况)
        /// </summary>
        [DataMember]
        public bool IsForceUpdate { get; set; }
        #region 全局属性

        /// <summary>
        /// 提示信息的ID
        /// </summary>
        [DataMember]
        public string Id { get; set; }
        /// <summary>
        /// 提示信息的类型ID, 业务对象类型的Id
        /// </summary>
        [DataMember]
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 提示信息的编码
        /// </summary>
        [DataMember]
        public string Number { get; set; }
        /// <summary>
        /// 提示信息的ISV编码
        /// </summary>
        [DataMember]
        public string ISV { get; set; }
        /// <summary>
        /// 客户化自定义编码
        /// </summary>
        [DataMember]
        public string CustomName { get; set; }
        /// <summary>
        /// 当前提示对象的子系统ID
        /// </summary>
        [DataMember]
        public string SubSystemId { get; set; }
        /// <summary>
        /// 所属顶层服务[大类下拉框]ID
        /// </summary>
        [DataMember]
        public string TopClassId { get; set; }
        /// <summary>
        /// 取得或设置业务对象行数据名称(一般在下拉框中显示的文本)
        /// </summary>
        [DataMember]
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 取得或设置业务对象行数据亦或是业务对象Meta的备注,一般在下拉框中显示选项的说明情况
        /// </summary>
        [DataMember]
        public LocaleValue Description { get; set; }
        /// <summary>
        /// 是否为无语提示, 是指该提示未能命中，则返回的消息
        /// </summary>
        [DataMember]
        public bool IsUnhit { get; set; }
        /// <summary>
        /// 是否系统预制, 是指由系统预制的信息
        /// </summary>
        [DataMember]
        public bool IsSysPreset { get; set; }
        /// <summary>
        /// 显示详情开关
        /// </summary>
        [DataMember]
        public bool IsShowDetail { get; set; }
        /// <summary>
        /// 数据状态Id
        /// </summary>
        [DataMember]
        public string DocumentStatus { get; set; }
        /// <summary>
        /// 禁用状态ID
        /// </summary>
        [DataMember]
        public string ForbidStatus { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        [DataMember]
        public DateTime ModifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [DataMember]
        public Int64 ModifierId { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [DataMember]
        public Int64 CreatorId { get; set; }
        /// <summary>
        /// 是否上传无语提示
        /// </summary>
        [DataMember]
        public bool IsUnhitUpload { get; set; }
        #endregion

        #region 提示本体内部

        /// <summary>
        /// 消息的类型
        /// </summary>
        [DataMember]
        public KDMesType MsgType { get; set; }
        /// <summary>
        /// 提示消息中使用按钮类型
        /// </summary>
        [DataMember]
        public KDMesButtons MsgButtons { get; set; }
        /// <summary>
        /// 使用区域
        /// </summary>
        [DataMember]
        public KDROUType ROUType { get; set; }
        /// <summary>
        /// 扩展信息
        /// </summary>
        [DataMember]
        public KDBizTipsExtendType ExtendType { get; set; }

        /// <summary>
        /// 明细栈与Info的对应关系表
        /// </summary>
        [DataMember]
        public Dictionary<KDStackTraceLevel, KDBizTipsInfo> Levels { get; set; }

        #endregion

        /// <summary>
        /// 各种语言的映射情况。
        /// </summary>
        [DataMember]
        public Dictionary<Int32, String> LanguageNumbers { get; set; }

        /// <summary>
        /// 各种错能中信息
        /// </summary>
        [DataMember]
        public Dictionary<String, String> StackInfos { get; set; }

        /// <summary>
        /// 本预置提示信息生成时的框架版本
        /// </summary>
        [DataMember]
        public string AsmVer { get; set; }

        /// <summary>
        /// Sets defaults so a fresh instance is usable without Load: a new GUID key, empty strings,
        /// Normal/Ok message settings and both statuses "A". With these statuses IsValid returns
        /// false unless Number is the update-flag key.
        /// </summary>
        public KDBizTipsInfos()
        {
            Id = KDBizTipsUtils.GetGuidKey();
            Number = String.Empty;
            ExtendType = KDBizTipsExtendType.Default;
            ISV = String.Empty;
            SubSystemId = String.Empty;
            MsgType = KDMesType.Normal;
            MsgButtons = KDMesButtons.Ok;
            DocumentStatus = "A";
            ForbidStatus = "A";
            ModifyDate = DateTime.Now;
            CreateDate = DateTime.Now;
            // Levels, LanguageNumbers and StackInfos start empty rather than null, so Load,
            // GetTipsInfo and FillinStackInfo can index them directly.
            Levels = new Dictionary<KDStackTraceLevel, KDBizTipsInfo>();
            LanguageNumbers = new Dictionary<int, string>();
            StackInfos = new Dictionary<string, String>();
        }

        /// <summary>
        /// The chained constructor runs first, so the dictionaries exist before Load fills them.
        /// Load then assigns every header property, replacing the constructor's values.
        /// </summary>
        public KDBizTipsInfos(DynamicObject dataRow)
            : this()
        {
            Load(dataRow);
        }

        /// <summary>
        /// 提示值: IsValid
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // A tip is valid when its Number is the update-flag key, or when DocumentStatus is "C"
            // (any case) and ForbidStatus is anything but "B". Example: "C"/"A" gives true,
            // "C"/"b" gives false, and the constructor's "A"/"A" gives false.
            var ret = false;
            if (C_UPDATE_FLAG_KEY.Equals(Number))
            {
                ret = true;
            }
            else if (StringUtils.EqualsIgnoreCase("C", DocumentStatus)
                && !StringUtils.EqualsIgnoreCase("B", ForbidStatus)
                )
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// 扩展： Is Extend
        /// </summary>
        /// <returns></returns>
        public bool IsExtend()
        {
            var ret = false;
            // True for every ExtendType except Default and Parent.
            ret = (ExtendType != KDBizTipsExtendType.Default
                && ExtendType != KDBizTipsExtendType.Parent
                );
            return ret;
        }

        /// <summary>
        /// 根据提示参数中传入的 TipsLevel 的内容来获取内容
        /// </summary>
        /// <param name="key"></param>
        /// <param name="def">传入的默认提示值</param>
        /// <returns></returns>
        public IBizTipsInfo GetTipsInfo(KDStackTraceLevel key, IBizTipsInfo def)
        {
            // Uses the stored entry for key, or falls back to def when the key is absent or maps
            // to null. Because of the as-cast, def counts only when it is a KDBizTipsInfo. At
            // least one of the two must be non-null, since MasterId is set on the result
            // unconditionally.
            KDBizTipsInfo orMsg = null;
            KDBizTipsInfo curMsg = null;
            KDBizTipsInfo alrMsg = def as KDBizTipsInfo;

            if (!Levels.TryGetValue(key, out curMsg))
            {
                curMsg = alrMsg;
            }
            if (curMsg == null)
            {
                curMsg = alrMsg;
            }
            // Works on the object returned by Clone rather than on the entry held in Levels.
            orMsg = curMsg != null ? curMsg.Clone<KDBizTipsInfo>() : null;

            // Runtime details come from the caller's def, not the stored definition: a non-blank
            // callback id, a non-empty exception and any inner messages from def replace what the
            // chosen entry carried.
            if (alrMsg != null)
            {
                if (!String.IsNullOrWhiteSpace(alrMsg.CallBackActionId))
                {
                    orMsg.CallBackActionId = alrMsg.CallBackActionId;
                }
                if (!alrMsg.ExceptionInfo.IsEmpty())
                {
                    orMsg.ExceptionInfo = alrMsg.ExceptionInfo;
                }
                if (alrMsg.MsgInnerInfos != null)
                {
                    orMsg.MsgInnerInfos = alrMsg.MsgInnerInfos;
                }
            }
            // Stamps the header's Id and Number onto the returned entry so it can be traced back
            // to this definition.
            orMsg.MasterId = Id;
            orMsg.Number = Number;

            return orMsg;
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public IBizTipsInfos Load(DynamicObject dataRow)
        {
            // Header fields are read before the entry loop because that loop copies MsgType,
            // MsgButtons, IsShowDetail and IsUnhit into each level entry. Each read passes its own
            // fallback value.
            this.MsgType = GetPropertyValue(dataRow, "MsgType", KDMesType.Normal);
            this.MsgButtons = GetPropertyValue(dataRow, "MsgButtons", KDMesButtons.Ok);
            this.ROUType = GetPropertyValue(dataRow, "ROUType", KDROUType.All);
            this.ExtendType = GetPropertyValue(dataRow, "ExtendType", KDBizTipsExtendType.Default);

            this.Id = GetPropertyValue(dataRow, "Id", String.Empty);
            this.ObjectTypeId = GetPropertyValue(dataRow, "OBJECTTYPEID", String.Empty);
            this.ISV = GetPropertyValue(dataRow, "ISV", String.Empty);
            this.CustomName = GetPropertyValue(dataRow, "CUSTOMNAME", String.Empty);
            this.SubSystemId = GetPropertyValue(dataRow, "SUBSYSTEMID_Id", String.Empty);
            this.TopClassId = GetPropertyValue(dataRow, "TopClassId_Id", String.Empty);

            this.Number = GetPropertyValue(dataRow, "Number", String.Empty);
            this.Name = GetPropertyValue(dataRow, "Name", new LocaleValue());
            this.Description = GetPropertyValue(dataRow, "Description", new LocaleValue());
            this.DocumentStatus = GetPropertyValue(dataRow, "DOCUMENTSTATUS", String.Empty);
            this.ForbidStatus = GetPropertyValue(dataRow, "FORBIDSTATUS", String.Empty);
            this.ModifyDate = GetPropertyValue(dataRow, "MODIFYDATE", DateTime.Now);
            this.ModifierId = GetPropertyValue<Int64>(dataRow, "ModifierId_Id", 0);
            this.CreateDate = GetPropertyValue(dataRow, "CREATEDATE", DateTime.Now);
            this.CreatorId = GetPropertyValue<Int64>(dataRow, "CreatorId_Id", 0);
            this.IsUnhit = GetPropertyValue(dataRow, "IsUnhit", false);
            this.IsUnhitUpload = GetPropertyValue(dataRow, "IsUnhitUpload", false);
            this.IsSysPreset = GetPropertyValue(dataRow, "ISSYSPRESET", false);
            this.IsShowDetail = GetPropertyValue(dataRow, "ISSHOWDETAIL", false);

            this.AsmVer = GetPropertyValue(dataRow, "ASMVER", String.Empty);

            // 明细加载
            DynamicObjectCollection details = dataRow["BOS_BIZTIPS_ENTRY"] as DynamicObjectCollection;
            // Entries are optional. Without a BOS_BIZTIPS_ENTRY collection, Levels keeps whatever
            // it already holds.
            if (details != null)
            {
                for (Int32 ii = 0; ii < details.Count; ii++)
                {
                    DynamicObject detailRow = details[ii];

                    // The fallback "-1" is passed for TIPSLEVEL, and the resulting number is cast
                    // straight to KDStackTraceLevel with no range check.
                    int tipsLevel = GetDyObjInt<int>(detailRow, "TIPSLEVEL", "-1");
                    KDBizTipsInfo curMesInfo = new KDBizTipsInfo
                    {
                        Id = GetPropertyValue(detailRow, "Id", String.Empty),
                        Message = GetPropertyValue(detailRow, "BTMESSAGE", new LocaleValue()),
                        Description = GetPropertyValue(detailRow, "BTDESCRIPTION", new LocaleValue()),
                        TipsLevel = (KDStackTraceLevel)tipsLevel,
                        MsgType = MsgType,
                        MsgButtons = MsgButtons,
                        IsShowDetail = IsShowDetail,
                        IsUnhit = IsUnhit,
                    };
                    // Indexer assignment, so two rows with the same level do not throw; the later
                    // row replaces the earlier one.
                    this.Levels[curMesInfo.TipsLevel] = curMesInfo;
                }
            }
            // Returns this so the call can be chained or returned as the interface.
            return this;
        }
        /// <summary>
        /// 是否为真
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsTrueValue(object obj)
        {
            return KDBizTipsUtils.IsTrueValue(obj);
        }
        /// <summary>
        /// Thin wrappers that forward to KDBizTipsUtils and keep the calls in this class short.
        /// </summary>
        private T GetPropertyValue<T>(DynamicObject dataRow, String propName, T def)
        {
            return KDBizTipsUtils.GetPropertyValue<T>(dataRow, propName, def);
        }

        private static T GetDyObjInt<T>(DynamicObject dataRow, String key, string def = "")
        {
            return KDBizTipsUtils.GetDyObjInt<T>(dataRow, key, def);
        }
        /// <summary>
        /// 填入DynamicObject中
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public virtual void FillIn(ref DynamicObject dataRow)
        {
            // Writes the header into dataRow and appends one BOS_BIZTIPS_ENTRY row per level; a
            // null row is ignored. The ref parameter is never reassigned, so the caller's row is
            // filled in place.
            DynamicObject drRet = dataRow;
            KDBizTipsInfos tip = this;
            if (drRet != null)
            {
                // A blank Id is replaced by a new GUID for the row only; this object's Id stays
                // blank.
                String tId = !String.IsNullOrWhiteSpace(Id) ? Id : KDBizTipsUtils.GetGuidKey();
                SetPropertyValue<string>(drRet, "Id", tId);
                // Enum values are written as Int32 through SetPropertyValue<Int32>.
                SetPropertyValue<Int32>(drRet, "MSGTYPE", tip.MsgType);
                SetPropertyValue<Int32>(drRet, "MSGBUTTONS", tip.MsgButtons);
                SetPropertyValue<Int32>(drRet, "ROUType", tip.ROUType);
                SetPropertyValue<Int32>(drRet, "ExtendType", tip.ExtendType);
                SetPropertyValue<String>(drRet, "OBJECTTYPEID", tip.ObjectTypeId);
                SetPropertyValue<String>(drRet, "SUBSYSTEMID_Id", tip.SubSystemId);
                SetPropertyValue<String>(drRet, "TopClassId_Id", tip.TopClassId);
                SetPropertyValue<String>(drRet, "DOCUMENTSTATUS", tip.DocumentStatus);
                SetPropertyValue<String>(drRet, "FORBIDSTATUS", tip.ForbidStatus);
                // The modify date written is the time of writing, not ModifyDate, while CreateDate
                // keeps the stored value.
                SetPropertyValue<DateTime>(drRet, "MODIFYDATE", DateTime.Now);
                SetPropertyValue<long>(drRet, "ModifierId_Id", tip.ModifierId);
                SetPropertyValue<DateTime>(drRet, "CREATEDATE", tip.CreateDate);
                SetPropertyValue<long>(drRet, "CreatorId_Id", tip.CreatorId);
                SetPropertyValue<String>(drRet, "NUMBER", tip.Number);
                SetPropertyValue<LocaleValue>(drRet, "NAME", tip.Name);
                SetPropertyValue<LocaleValue>(drRet, "DESCRIPTION", tip.Description);
                SetPropertyValue<String>(drRet, "ISV", tip.ISV);
                SetPropertyValue<String>(drRet, "CUSTOMNAME", tip.CustomName);
                // These three flags are written as the strings "1" or "0", whereas ISSHOWDETAIL
                // below is written as a bool.
                SetPropertyValue<String>(drRet, "IsUnhit", tip.IsUnhit ? "1" : "0");
                SetPropertyValue<String>(drRet, "IsUnhitUpload", tip.IsUnhitUpload ? "1" : "0");
                SetPropertyValue<String>(drRet, "ISSYSPRESET", tip.IsSysPreset ? "1" : "0");
                SetPropertyValue<bool>(drRet, "ISSHOWDETAIL", tip.IsShowDetail);
                SetPropertyValue<String>(drRet, "ASMVER", tip.AsmVer);
                // Every multi-language text row of the header gets a new PkId on each write.
                DynamicObjectCollection mulCol = drRet["MultiLanguageText"] as DynamicObjectCollection;
                foreach (DynamicObject item in mulCol)
                {
                    SetPropertyValue<String>(item, "PkId", KDBizTipsUtils.GetGuidKey());
                }

                // Rows already in the entry collection are left in place. Each call appends one
                // new row per Levels key, each with a new GUID Id and fresh PkIds on its language
                // rows.
                DynamicObjectCollection entrys = dataRow["BOS_BIZTIPS_ENTRY"] as DynamicObjectCollection;
                foreach (var key in this.Levels.Keys)
                {
                    // Creates the row from the collection's own item type, so it has the
                    // properties the collection expects, including its MultiLanguageText
                    // collection.
                    DynamicObject det = entrys.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;
                    var detId = KDBizTipsUtils.GetGuidKey();
                    SetPropertyValue<string>(det, "Id", detId);
                    SetPropertyValue<Int32>(det, "TIPSLEVEL", key);
                    SetPropertyValue<LocaleValue>(det, "BTMESSAGE", Levels[key].Message);
                    SetPropertyValue<LocaleValue>(det, "BTDESCRIPTION", Levels[key].Description);
                    mulCol = det["MultiLanguageText"] as DynamicObjectCollection;
                    foreach (DynamicObject item in mulCol)
                    {
                        SetPropertyValue<String>(item, "PkId", KDBizTipsUtils.GetGuidKey());
                    }

                    entrys.Add(det);
                }
            }
        }

        /// <summary>
        /// 设置实体值
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        private static void SetPropertyValue<T>(DynamicObject dataRow, String propertyName, Object value)
        {
            KDBizTipsUtils.SetPropertyValue<T>(dataRow, propertyName, value);
        }

        /// <summary>
        /// 创建一个无语信息的描述信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="arg"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static IBizTipsInfos CreateUnhit(String code, KDBizTipsMsgArgs arg, IBizTipsInfo def)
        {
            // Builds a tip for a code that matched no stored definition: Number is the code,
            // IsUnhit is set and ROUType is AppServer. With a null def only these fields and the
            // constructor defaults are set, and no levels or stack text are added.
            KDBizTipsInfos ret = new KDBizTipsInfos { Number = code, IsUnhit = true, ROUType = KDROUType.AppServer };
            if (def != null)
            {
                // Both texts are formatted with arg through RegularMessage before any fallback is
                // chosen.
                var formartMsg = KDBizTipsInfoBase.RegularMessage(def.Message.ToString(), arg);
                var formartDesc = KDBizTipsInfoBase.RegularMessage(def.Description.ToString(), arg);

                // The message falls back to the formatted description, then to a fixed text, so
                // Name is never blank. Example: message "" and description "Stock low" give "Stock
                // low".
                formartMsg = String.IsNullOrWhiteSpace(formartMsg) ? formartDesc : formartMsg;
                formartMsg = String.IsNullOrWhiteSpace(formartMsg) ? "Caught the empty message!" : formartMsg;

                // Name is capped at 200 characters. The raw def.Description is kept as the header
                // description until FillinStackInfo rewrites it.
                ret.Name = new LocaleValue(GetLimitStr(formartMsg, C_NameLenLimit));
                ret.Description = def.Description;
                Int64 tmpId = 0;
                // Creator and modifier ids are set only when arg.UserId parses as Int64; otherwise
                // both stay 0.
                if (arg != null && Int64.TryParse(arg.UserId, out tmpId))
                {
                    ret.ModifierId = tmpId;
                    ret.CreatorId = tmpId;
                }
                // The entry starts from a clone of def. Only its level, message type, buttons,
                // message, description and, for exceptions, IsUnhit are set below.
                var info = def.Clone<KDBizTipsInfo>();
                info.TipsLevel = KDStackTraceLevel.Dev;
                info.MsgType = def.MsgType;
                info.MsgButtons = def.MsgButtons;
                // When def carries an exception, the entry becomes an Error with only an Ok
                // button. Its message and description are the placeholders returned by
                // GetParaPlaceHolder for "Message" and "StackTrace" instead of the formatted text.
                var isEx = def.ExceptionInfo != null && !def.ExceptionInfo.IsEmpty();
                if (isEx)
                {
                    info.MsgType = KDMesType.Error;
                    info.MsgButtons = KDMesButtons.Ok;
                    info.IsUnhit = ret.IsUnhit;
                    info.Message = new LocaleValue(GetLimitStr(KDBizTipsInfoBase.GetParaPlaceHolder("Message"), C_NameLenLimit));
                    formartDesc = KDBizTipsInfoBase.GetParaPlaceHolder("StackTrace");
                    info.Description = new LocaleValue(GetLimitStr(formartDesc, C_DescLenLimit));
                }
                else
                {
                    info.Message = new LocaleValue(GetLimitStr(formartMsg, C_NameLenLimit));
                    // The 200-character cap cuts the end off a long message, so when the
                    // description is blank the whole message becomes the description, capped at
                    // 1000. Example: a 250-character message with no description gives a
                    // 200-character Message ending in "..." and all 250 characters as Description.
                    if (formartMsg.Length >= C_NameLenLimit && String.IsNullOrWhiteSpace(formartDesc))
                    {
                        formartDesc = formartMsg;
                    }
                    info.Description = new LocaleValue(GetLimitStr(formartDesc, C_DescLenLimit));
                }
                // The header takes the entry's message type and buttons, so an exception turns the
                // whole tip into Error/Ok.
                ret.MsgType = info.MsgType;
                ret.MsgButtons = info.MsgButtons;
                // Clones with the same content go under Dev, DBG and Biz, so GetTipsInfo finds an
                // entry for any of those three levels.
                ret.Levels[info.TipsLevel] = info;
                var debugInfo = info.Clone() as KDBizTipsInfo;
                debugInfo.TipsLevel = KDStackTraceLevel.DBG;
                ret.Levels[debugInfo.TipsLevel] = debugInfo;
                var bizInfo = info.Clone() as KDBizTipsInfo;
                bizInfo.TipsLevel = KDStackTraceLevel.Biz;
                ret.Levels[bizInfo.TipsLevel] = bizInfo;
                // 额外信息
                if (arg != null)
                {
                    ret.AsmVer = arg.AsmVer;
                    // A blank subsystem id and custom name become a single space, and a blank ISV
                    // becomes "KD". Without arg, SubSystemId and ISV keep the constructor's empty
                    // strings, and CustomName and AsmVer stay null.
                    ret.SubSystemId = String.IsNullOrWhiteSpace(arg.SubSystemId) ? " " : arg.SubSystemId;
                    ret.ISV = String.IsNullOrWhiteSpace(arg.ISV) ? "KD" : arg.ISV;
                    ret.CustomName = String.IsNullOrWhiteSpace(arg.CustomName) ? " " : arg.CustomName;
                }
                // Runs last because it reads ret.Description, which holds def.Description at this
                // point, and overwrites it with the diagnostic text.
                FillinStackInfo(ret, arg, isEx, def);
            }
            return ret;
        }

        /// <summary>
        /// Cuts text longer than limit to limit-3 characters plus "...", so the result length
        /// equals limit. Null, blank or short text is returned unchanged, as is any text when limit
        /// is 3 or less. Example: limit 200 and a 250-character string give 197 characters plus
        /// "...".
        /// </summary>
        private static String GetLimitStr(String str, Int32 limit)
        {
            var ret = str;
            if (limit > 3 && !String.IsNullOrWhiteSpace(str) && str.Length > limit)
            {
                ret = str.Substring(0, limit - 3) + "...";
            }
            return ret;
        }

        /// <summary>
        /// 填入Stack
        /// </summary>
        /// <param name="ret"></param>
        /// <returns></returns>  
        private static void FillinStackInfo(KDBizTipsInfos ret, KDBizTipsMsgArgs arg, bool isEx, IBizTipsInfo def)
        {
            // Replaces ret.Description with diagnostic text of at most 998 characters. It holds a
            // header with the machine name and caller IP, a src line with def's raw message and
            // description, and then either the existing description (exception case) or a slice of
            // the current call stack.
            StringBuilder body = new StringBuilder();
            body.AppendLine(String.Format("{0} Machine:{1};IpInfo:{2}",
                C_StackInfo_Title, System.Environment.MachineName, arg != null ? arg.IpAddress : ""));
            if (def != null)
            {
                body.AppendLine(String.Format("src:{0},{1};", def.Message != null ? def.Message.ToString() : String.Empty,
                     def.Description != null ? def.Description.ToString() : String.Empty));
            }
            var oriStack = ret.Description != null ? ret.Description.ToString() : "";
            var stackBody = oriStack;
            if (isEx)
            {
                // For an exception, the existing description follows the header and no call stack
                // is captured.
                body.AppendLine(oriStack);
            }
            else
            {
                // Without an exception, a non-blank existing description is moved ahead of the
                // header lines.
                if (!String.IsNullOrWhiteSpace(oriStack))
                {
                    var tmp = body.ToString();
                    body.Clear();
                    body.AppendLine(oriStack);
                    body.AppendLine(tmp);
                }
                // Captures the call stack at this point; its frames run from innermost to
                // outermost, one per line.
                stackBody = new StackTrace().ToString();
                String[] lines = stackBody.Split('\n');
                var pos = false;
                var neg = false;
                Int32 tmpIdx = 0;
                Int32 startIdx = 0;
                try
                {
                    // Scans from the outermost frame inward for the ShowBizTips frame, then keeps
                    // going until a frame of this class appears. startIdx becomes the line after
                    // ShowBizTips, so the output starts at its caller and skips the tip-building
                    // frames. If either frame is not found, startIdx stays 0.
                    if (stackBody.IndexOf(".KDBizTipsInfos.") > 0)
                    {
                        for (Int32 ii = lines.Length - 1; ii > 0; ii--)
                        {
                            var line = lines[ii];
                            // Only the first ShowBizTips frame met from the outer end is recorded;
                            // pos keeps later matches from moving tmpIdx.
                            if (!pos && line.IndexOf(".BOS.Core.ViewUtils.ShowBizTips(") > 0)
                            {
                                tmpIdx = ii;
                                pos = true;
                            }
                            if (pos && line.IndexOf(".KDBizTipsInfos.") >= 0)
                            {
                                neg = true;
                            }
                            if (neg)
                            {
                                startIdx = tmpIdx + 1;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure during the scan falls back to output starting at the first line.
                    startIdx = 0;
                }

                for (Int32 ii = startIdx; ii < lines.Length; ii++)
                {
                    var line = lines[ii];
                    // Stops before a line that would push the text past 998 characters. Kept lines
                    // are trimmed and joined with "\n".
                    if (body.Length + lines[ii].Length > 998)
                    {
                        break;
                    }
                    body.Append(line.Trim() + "\n");
                }
                // The full, untrimmed stack is kept in StackInfos under its ToMD5String value, so
                // identical stacks share one entry while Description holds only the cut slice.
                ret.StackInfos[stackBody.ToMD5String()] = stackBody;
                oriStack = body.ToString();
            }
            // The final 998-character cap also covers the exception path, whose appended
            // description is not limited earlier.
            oriStack = body.ToString();
            oriStack = oriStack.Length > 998 ? oriStack.Substring(0, 998) : oriStack;
            ret.Description = new LocaleValue(oriStack);
        }

        private static List<String> Props = new List<String>()
            {
                "Id", "ObjectTypeId", "Number", "ISV", "SubSystemId", "TopClassId", "Name",
                "Description", "IsUnhit", "IsSysPreset", "IsShowDetail", "DocumentStatus",
                 "ForbidStatus", "ModifyDate", "ModifierId", "CreateDate", "CreatorId",
                 "IsUnhitUpload"
            };
    }

    #endregion
    #region 主面板：提示调查对象
    /// <summary>
    /// 提示调查对象...
    /// </summary>
    [Serializable]
    [DataContract]
    public class KDBizTipsInvestigate
    {
        /// <summary>
        /// Sets both dates to now and ExtendType to Default. Helpful stays null until it is
        /// assigned or loaded.
        /// </summary>
        public KDBizTipsInvestigate()
        {
            CreateDate = DateTime.Now;
            ModifyDate = DateTime.Now;
            ExtendType = KDBizTipsExtendType.Default;
        }
        /// <summary>
        /// 主键
        /// </summary>
        [DataMember]
        public String Id { get; set; }
        /// <summary>
        /// 提示编码
        /// </summary>
        [DataMember]
        public String BizTipsNumber { get; set; }
        /// <summary>
        /// 扩展类型
        /// </summary>
        [DataMember]
        public KDBizTipsExtendType ExtendType { get; set; }
        /// <summary>
        /// 有无帮助
        /// </summary>
        [DataMember]
        public Boolean? Helpful { get; set; }
        /// <summary>
        /// 返回的值
        /// </summary>
        [DataMember]
        public String InvestigateValue { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        [DataMember]
        public String UserName { get; set; }
        /// <summary>
        /// 客户代号
        /// </summary>
        [DataMember]
        public String CustomName { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [DataMember]
        public DateTime ModifyDate { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 创建人的ip地址
        /// </summary>
        [DataMember]
        public String IpAddress { get; set; }
        /// <summary>
        /// 用户姓名的快照
        /// </summary>
        [DataMember]
        public String NameRetain { get; set; }
        /// <summary>
        /// 用户的不满足的备注信息
        /// </summary>
        [DataMember]
        public String Remark { get; set; }
        /// <summary>
        /// 本预置提示信息生成时的框架版本
        /// </summary>
        [DataMember]
        public string AsmVer { get; set; }
        /// <summary>
        /// 用户语言的Id号
        /// </summary>
        [DataMember]
        public Int32 LocaleId { get; set; }

        /// <summary>
        /// 设置实体值
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        private static void SetPropertyValue<T>(DynamicObject dataRow, String propertyName, Object value)
        {
            KDBizTipsUtils.SetPropertyValue<T>(dataRow, propertyName, value);
        }

        private T GetPropertyValue<T>(DynamicObject dataRow, String propName, T def)
        {
            return KDBizTipsUtils.GetPropertyValue<T>(dataRow, propName, def);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor; Load assigns every property, including
        /// both dates and ExtendType.
        /// </summary>
        public KDBizTipsInvestigate(DynamicObject dataRow)
        {
            Load(dataRow);
        }

        /// <summary>
        /// 填入DynamicObject中
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public virtual void FillIn(ref DynamicObject dataRow)
        {
            // Writes the survey into dataRow in place; a null row is ignored. Helpful must have a
            // value here, since its Value is read to write "1" or "0".
            DynamicObject ret = dataRow;
            KDBizTipsInvestigate mes = this;
            if (ret != null)
            {
                // A generated Id is stored back on this object, so the object and the row share
                // the same key afterwards.
                if (String.IsNullOrWhiteSpace(mes.Id))
                {
                    mes.Id = KDBizTipsUtils.GetGuidKey();
                }
                SetPropertyValue<String>(ret, "Id", mes.Id);
                SetPropertyValue<String>(ret, "BizTipsNumber", mes.BizTipsNumber);
                SetPropertyValue<Int32>(ret, "ExtendType", (int)mes.ExtendType);
                // Free-text fields go through LimitTrimStr before writing, with limits of 100,
                // 200, 1000 and 20 characters.
                SetPropertyValue<String>(ret, "InvestValue", LimitTrimStr(mes.InvestigateValue, 100));
                SetPropertyValue<String>(ret, "UserName", mes.UserName);
                SetPropertyValue<String>(ret, "NameRetain", LimitTrimStr(mes.NameRetain, 200));
                SetPropertyValue<String>(ret, "CustomName", mes.CustomName);
                SetPropertyValue<String>(ret, "IpAddress", mes.IpAddress);
                SetPropertyValue<String>(ret, "REMARK", LimitTrimStr(mes.Remark, 1000));
                SetPropertyValue<String>(ret, "ASMVER", LimitTrimStr(mes.AsmVer, 20));
                // An unset date (DateTime.MinValue) is written as the current time.
                SetPropertyValue<DateTime>(ret, "ModifyDate", mes.ModifyDate.Equals(DateTime.MinValue) ? DateTime.Now : mes.ModifyDate);
                SetPropertyValue<DateTime>(ret, "CreateDate", mes.CreateDate.Equals(DateTime.MinValue) ? DateTime.Now : mes.CreateDate);
                SetPropertyValue<String>(ret, "HELPFUL", mes.Helpful.Value ? "1" : "0");
                SetPropertyValue<Int32>(ret, "LocaleId", mes.LocaleId);
            }
        }

        private String LimitTrimStr(String str, Int32 limit)
        {
            return KDBizTipsUtils.LimitTrimStr(str, limit);
        }
        /// <summary>
        /// 加载数据行中
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public KDBizTipsInvestigate Load(DynamicObject dataRow)
        {
            // Each read passes a fallback: empty strings for text, now for dates, Default for
            // ExtendType and false for HELPFUL. Helpful is therefore non-null after Load, and
            // FillIn can read its Value.
            this.Id = this.GetPropertyValue<String>(dataRow, "Id", String.Empty);
            this.BizTipsNumber = this.GetPropertyValue<String>(dataRow, "BizTipsNumber", String.Empty);
            this.ExtendType = this.GetPropertyValue<KDBizTipsExtendType>(dataRow, "ExtendType", KDBizTipsExtendType.Default);
            this.UserName = this.GetPropertyValue<String>(dataRow, "UserName", String.Empty);
            this.NameRetain = this.GetPropertyValue<String>(dataRow, "NameRetain", String.Empty);
            this.CustomName = this.GetPropertyValue<String>(dataRow, "CUSTOMNAME", String.Empty);
            this.IpAddress = this.GetPropertyValue<String>(dataRow, "IpAddress", String.Empty);
            this.Remark = this.GetPropertyValue<String>(dataRow, "REMARK", String.Empty);
            this.AsmVer = this.GetPropertyValue<String>(dataRow, "ASMVER", String.Empty);
            this.ModifyDate = this.GetPropertyValue<DateTime>(dataRow, "MODIFYDATE", DateTime.Now);
            this.CreateDate = this.GetPropertyValue<DateTime>(dataRow, "CreateDate", DateTime.Now);
            this.InvestigateValue = this.GetPropertyValue<String>(dataRow, "InvestValue", String.Empty);
            this.Helpful = this.GetPropertyValue<Boolean>(dataRow, "HELPFUL", false);
            // LocaleId uses 2052 as its fallback value.
            this.LocaleId = this.GetPropertyValue<Int32>(dataRow, "LocaleId", 2052);
            // Returns this so the call can be chained after construction.
            return this;
        }
    }

    #endregion
}
