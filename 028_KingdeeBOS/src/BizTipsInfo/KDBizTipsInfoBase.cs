/*
 * Builds user-facing business tips and derives a tip number string from a message. RegularNumber
 * splits a message on the ▲※★ marker into a number part and display text; otherwise it hashes a
 * normalized form of the message. RegularMessage produces that normalized form by replacing
 * quoted, bracketed, GUID and numeric fragments with {0}, {1}… and storing the originals in a
 * KDBizTipsMsgArgs. Constructors and LoadMsgArg fill placeholders, strip the number prefix, and
 * truncate the stored message and description. The ordered regex table is static and shared by
 * every instance: InitArgMatchs fills it, then GetOrderMatchs caches a sorted copy.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.BizTipsInfo
{
    [DataContract]
    [Serializable]
    public class KDBizTipsInfoBase : IBizTipsInfo, IWithException
    {
        #region fields

        /// <summary>
        /// Marks the end of a number prefix, as in "ABS_E1▲※★text"; it is matched as the whole
        /// three-character string, not character by character.
        /// </summary>
        public const string C_Split_Chars = "▲※★";
        /// <summary>
        /// With this prefix, the text before the marker becomes the whole number instead of being
        /// appended to srcNumber.
        /// </summary>
        public const string C_Num_ABS = "ABS_";
        /// <summary>
        /// Maximum length of the number returned by RegularNumber; longer values are cut to this
        /// many characters.
        /// </summary>
        public const int C_NUM_B_LEN = 200;
        /// <summary>
        /// C_MSG_LEN and C_DES_LEN equal the 200 and 1000 character limits that LoadData applies to
        /// the message and the description.
        /// </summary>
        public const int C_MSG_LEN = 200;
        public const int C_DES_LEN = 1000;
        /// <summary>
        /// Sorted snapshot of _msgVars_Machs, built on first use by GetOrderMatchs and reused after
        /// that.
        /// </summary>
        private static KeyValuePair<string, Regex>[] _msgVars_Order_Machs = null;
        /// <summary>
        /// Pattern table whose key order gives the replacement order; it also serves as the lock
        /// object in InitArgMatchs.
        /// </summary>
        private static ConcurrentDictionary<string, Regex> _msgVars_Machs = new ConcurrentDictionary<string, Regex>();
        public const string C_Number = "Number";
        public const string C_BR = "BR";
        /// <summary>
        /// Key of the entry that marks where arg.RegularMessage runs inside the pattern loop; its
        /// empty regex is never matched.
        /// </summary>
        public const string C_REG_AFTER_SPLITER = "5000 spliter";
        private static Regex _msgVars_AutoHolder = new Regex(@"\{[^\{^\}\D]{1,}\}");

        #endregion

        #region propertys
        [DataMember]
        public ExceptionInfo ExceptionInfo { get; set; }

        /// <summary>
        /// 默认业务提醒服务大表ID
        /// </summary>
        [DataMember]
        public string MasterId { get; set; }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Number { get; set; }
        [DataMember]
        public KDStackTraceLevel TipsLevel { get; set; }
        [DataMember]
        public LocaleValue Message { get; set; }
        [DataMember]
        public LocaleValue Description { get; set; }
        [DataMember]
        public KDMesType MsgType { get; set; }
        [DataMember]
        public KDMesButtons MsgButtons { get; set; }
        [DataMember]
        public bool IsShowDetail { get; set; }
        [DataMember]
        public bool IsUnhit { get; set; }
        [DataMember]
        public bool IsUnhitUpload { get; set; }
        [DataMember]
        public string ErrorType { get; set; }
        [DataMember]
        public string CallBackActionId { get; set; }
        [DataMember]
        public List<Kingdee.BOS.DataEntity.MsgInnerInfo> MsgInnerInfos { get; set; }
        [DataMember]
        public string CommunitySolutionCode { get; set; }

        #endregion

        /// <summary>
        /// Gives a fresh Id and defaults for a business-level, normal, OK-button tip, with an empty
        /// ExceptionInfo whose IsEmpty stays true.
        /// </summary>
        public KDBizTipsInfoBase()
        {
            Id = Guid.NewGuid().ToString();
            TipsLevel = KDStackTraceLevel.Biz;
            MsgType = KDMesType.Normal;
            MsgButtons = KDMesButtons.Ok;
            IsShowDetail = true;
            ExceptionInfo = new ExceptionInfo();
            MsgInnerInfos = new List<Kingdee.BOS.DataEntity.MsgInnerInfo>();
        }

        /// <summary>
        /// Calls ToString on both values, so neither may be null; LoadData then strips the number
        /// prefix and truncates.
        /// </summary>
        public KDBizTipsInfoBase(LocaleValue message, LocaleValue description) : this()
        {
            string mes = message.ToString();
            string des = description.ToString();
            LoadData(mes, des);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor and sets no Id; LoadData assigns one
        /// because Id is still null.
        /// </summary>
        public KDBizTipsInfoBase(string message, string description)
        {
            TipsLevel = KDStackTraceLevel.Biz;
            IsShowDetail = true;
            MsgInnerInfos = new List<Kingdee.BOS.DataEntity.MsgInnerInfo>();
            ExceptionInfo = new ExceptionInfo();
            MsgType = KDMesType.Normal;
            MsgButtons = KDMesButtons.Ok;
            LoadData(message, description);
        }

        /// <summary>
        /// Marks the tip as a developer-level, unhit error. The message is the innermost
        /// exception's message, and the description is the operation key plus stack trace; LoadData
        /// assigns the Id.
        /// </summary>
        public KDBizTipsInfoBase(Exception ex, KDBizTipsMsgArgs arg)
        {
            TipsLevel = KDStackTraceLevel.Dev;
            ExceptionInfo = new ExceptionInfo(ex, arg);
            MsgType = KDMesType.Error;
            MsgButtons = KDMesButtons.Ok;
            IsShowDetail = true;
            IsUnhit = true;
            LoadData(ExceptionInfo.Message, ExceptionInfo.StackTrace);
        }

        /// <summary>
        /// The keys sort as 0001 to 0005, then "5000 spliter", then 5001 to 5009, so the numeric
        /// prefix fixes the replacement order. The bracket and quote patterns exclude braces, so an
        /// existing {n} is never captured again. Concurrent first calls wait until all entries
        /// are added.
        /// </summary>
        private static void InitArgMatchs()
        {
            lock (_msgVars_Machs)
            if (_msgVars_Machs.IsEmpty)
            {
                //0001  双引号_汉字 "
                _msgVars_Machs["0001 dbl quot. chn"] = new Regex("[“][^\\{^\\}^“^”]{0,}[”]");
                //0002  单引号_汉字 '
                _msgVars_Machs["0002 quot. chn"] = new Regex("[‘][^\\{^\\}^‘^’]{0,}[’]");
                //0003  双引号 "
                _msgVars_Machs["0003 dbl quot."] = new Regex("[\"][^\\{^\\}^\"]{0,}[\"]");
                //0004  方括号_汉字 【
                _msgVars_Machs["0004 square brackets chn"] = new Regex("[【][^\\{^\\}^【^】]{0,}[】]");
                //0005  方括号 【
                _msgVars_Machs["0005 square brackets"] = new Regex("[\\[][^\\{^\\}^\\[^\\]]{0,}[\\]]");

                //5000  分隔符
                _msgVars_Machs[C_REG_AFTER_SPLITER] = new Regex("");
                //5001   小括号_汉字
                _msgVars_Machs["5001 brackets chn"] = new Regex("[（][^\\{^\\}^（^）]{0,}[）]");
                //5002   小括号
                _msgVars_Machs["5002 brackets"] = new Regex("[\\(][^\\{^\\}^\\(^\\)]{0,}[\\)]");
                //5003  GUID   长36
                _msgVars_Machs["5003 GUID36"] = new Regex("[0-9,a-z,A-Z]{8}(-[0-9,a-z,A-Z]{4}){3}-[0-9,a-z,A-Z]{12}");
                //5004  GUID   长32
                _msgVars_Machs["5004 GUID32"] = new Regex("[0-9,a-z,A-Z]{32}");
                // 5009  正常数字  (-)123,123 或者 123.33
                _msgVars_Machs["5009 numbers"] = new Regex(@"(?<!\{)[-]{0,1}[0-9\,]{1,}[.]{0,}[0-9]{0,}(?!\})");
            }
        }

        /// <summary>
        /// Sorts by key once and caches the array. RegularMessage, its only caller, runs
        /// InitArgMatchs first, so the cached copy holds every pattern.
        /// </summary>
        private static KeyValuePair<string, Regex>[] GetOrderMatchs()
        {
            if (_msgVars_Order_Machs == null)
            {
                _msgVars_Order_Machs = _msgVars_Machs.OrderBy(kvp => kvp.Key).ToArray();
            }
            return _msgVars_Order_Machs;
        }

        public static string RegularNumber(string srcNumber, IBizTipsInfo bti, KDBizTipsMsgArgs args, out string message)
        {
            // The tip's Number wins over its message when set. A null tip gives an empty message,
            // so the result is just srcNumber, or "" when that is blank.
            string errMsg = (bti == null) ? "" : (string.IsNullOrWhiteSpace(bti.Number) ? bti.Message.ToString() : bti.Number);
            string reVal = RegularNumber(srcNumber, errMsg, args, out message);
            return reVal;
        }

        public static string RegularNumber(string srcNumber, Exception ex, out string message)
        {
            // Uses the innermost exception's message. With no args, RegularMessage only truncates
            // the text before it is hashed.
            string errMsg = (ex == null) ? "" : ex.GetBaseException().Message;
            string reVal = RegularNumber(srcNumber, errMsg, null, out message);
            return reVal;
        }

        public static string RegularNumber(string srcNumber, Exception ex, KDBizTipsMsgArgs args, out string message)
        {
            // Passing args lets RegularMessage replace fragments before hashing, so messages that
            // differ only in those fragments hash alike.
            string errMsg = (ex == null) ? "" : ex.GetBaseException().Message;
            string reVal = RegularNumber(srcNumber, errMsg, args, out message);
            return reVal;
        }

        /// <summary>
        /// Returns the number and puts the display text in message. For example, "" with
        /// "ABS_E1▲※★Disk full" gives "E1" and "Disk full"; "N" with "K▲※★Hi" gives "N_K" and "Hi";
        /// "N" with plain "Hi" gives "N_" plus a 32-character MD5 of the normalized text, with
        /// message kept as "Hi".
        /// </summary>
        public static string RegularNumber(string srcNumber, string srcMessage, KDBizTipsMsgArgs args, out string message)
        {
            string src = srcNumber;
            bool hasSplit = false;
            int idx = -1;

            string errMsg = srcMessage;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                if (IsSplitCharNumber(srcMessage))
                {
                    idx = errMsg.IndexOf(C_Split_Chars);
                    hasSplit = (idx >= 0);
                    // A message that starts with the marker has an empty number part; without ABS_
                    // the result is then srcNumber + "_".
                    if (idx == 0)
                    {
                        errMsg = "";
                    }
                    if (idx > 0)
                    {
                        errMsg = errMsg.Substring(0, idx);
                    }
                    // The ABS_ check ignores case and discards srcNumber entirely.
                    if (errMsg.StartsWith(C_Num_ABS, StringComparison.OrdinalIgnoreCase))
                    {
                        src = errMsg.Substring(C_Num_ABS.Length);
                    }
                    else
                    {
                        if (hasSplit)
                        {
                            src = src + "_" + errMsg;
                        }
                    }
                }
                else
                {
                    src = src + "_" + GetMD5String(RegularMessage(srcMessage, args));
                }
            }
            // A null or blank number becomes the empty string, so ToCharArray below cannot fail.
            if (string.IsNullOrWhiteSpace(src))
            {
                src = "";
            }
            char[] keyChars = src.ToCharArray();

            // A 250-character result keeps only its first 200 characters.
            if (keyChars.Length > C_NUM_B_LEN)
            {
                char[] keyChars1 = new char[C_NUM_B_LEN];
                for (int i = 0; i < C_NUM_B_LEN; i++)
                {
                    keyChars1[i] = keyChars[i];
                }
                src = string.Join("", keyChars1);
            }
            // The text after the marker, possibly empty, becomes the display message; a message
            // without the marker is returned unchanged.
            if (hasSplit)
            {
                message = srcMessage.Substring(idx + C_Split_Chars.Length);
            }
            else
            {
                message = srcMessage;
            }
            return src;
        }

        private static bool IsSplitCharNumber(string msg)
        {
            bool bval = false;
            if (!string.IsNullOrWhiteSpace(msg))
            {
                bval = msg.IndexOf(C_Split_Chars) >= 0;
            }
            return bval;
        }

        /// <summary>
        /// Returns the message with fragments replaced by {n} placeholders and stores each original
        /// in arg under key n. With a null arg it only truncates the text to 5000 characters.
        /// </summary>
        public static string RegularMessage(string srcMsg, KDBizTipsMsgArgs arg)
        {
            string reVal = srcMsg;
            try
            {
                if (!string.IsNullOrWhiteSpace(reVal))
                {
                    if (reVal.Length > 5000)
                    {
                        reVal = reVal.Substring(0, 5000);
                    }
                }

                InitArgMatchs();
                bool hasRegular = false;
                if (!string.IsNullOrWhiteSpace(reVal) && arg != null)
                {
                    // Only the last segment is normalized, so the number prefix is dropped, unless
                    // nothing follows the marker, in which case the prefix itself is kept.
                    if (IsSplitCharNumber(reVal))
                    {
                        string[] arrMsg = reVal.Split(new string[] { C_Split_Chars }, StringSplitOptions.RemoveEmptyEntries);
                        reVal = arrMsg.LastOrDefault();
                    }
                    // idx runs across all patterns, so placeholders are numbered in replacement
                    // order; for example, “A01” and then [3] become {0} and {1}.
                    int idx = 0;
                    KeyValuePair<string, Regex>[] kvs = GetOrderMatchs();
                    if (kvs != null)
                    {
                        foreach (KeyValuePair<string, Regex> kvp in kvs)
                        {
                            // At this entry arg.RegularMessage runs once, after the 0001–0005
                            // patterns and before the 5001–5009 ones.
                            if (C_REG_AFTER_SPLITER.Equals(kvp.Key))
                            {
                                if (!hasRegular)
                                {
                                    hasRegular = true;
                                    reVal = arg.RegularMessage(reVal);
                                }
                            }
                            else
                            {
                                // Matches are collected before any replacing. Each Replace with
                                // count 1 rewrites the first remaining match, and placeholders
                                // inserted earlier contain braces that these patterns exclude.
                                MatchCollection mathces = kvp.Value.Matches(reVal);
                                foreach (Match match in mathces)
                                {
                                    if (match != null)
                                    {
                                        if (arg != null)
                                        {
                                            arg.Put(idx.ToString(), match.Value);
                                        }
                                        var key = "{" + idx + "}";
                                        reVal = kvp.Value.Replace(reVal, key, 1);

                                        idx++;
                                    }
                                }
                            }
                        }
                    }
                    // Runs arg.RegularMessage when the loop never reached the 5000 entry, for
                    // example when no patterns are listed.
                    if (!hasRegular)
                    {
                        hasRegular = true;
                        reVal = arg.RegularMessage(reVal);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the caller gets the text as far as it was
                // replaced.
                Kingdee.BOS.Log.Logger.Info("BOS", string.Format("KDBizTipsInfoBase_RegularMessage:: srcMsg={0}, err={1};", srcMsg, ex.Message));
            }

            return reVal;
        }

        /// <summary>
        /// Builds a message prefix whose text becomes the whole number in RegularNumber; for
        /// example, "E1" gives "ABS_E1▲※★".
        /// </summary>
        public static string GetAbsSuffix(string substr)
        {
            return string.Format("{0}{1}{2}", C_Num_ABS, substr, C_Split_Chars);
        }
        /// <summary>
        /// Builds a prefix whose text is appended to the caller's number; for example, "K" with
        /// srcNumber "N" gives "N_K".
        /// </summary>
        public static string GetRexSuffix(string substr)
        {
            return string.Format("{0}{1}", substr, C_Split_Chars);
        }

        public static string GetParaPlaceHolder(string paraName)
        {
            return "{" + paraName + "}";
        }

        /// <summary>
        /// Deserializing a serialized copy gives an independent object, and the new Id keeps it
        /// distinct from the source.
        /// </summary>
        public virtual IBizTipsInfo Clone()
        {
            KDBizTipsInfoBase kdbt = Clone<KDBizTipsInfoBase>();
            kdbt.Id = Guid.NewGuid().ToString();
            return kdbt;
        }

        public virtual T Clone<T>()
        {
            T reVal = CloneCore<T>();
            return reVal;
        }

        /// <summary>
        /// T must be a type that the serialized form of this object can be read back as.
        /// </summary>
        private T CloneCore<T>()
        {
            return KDObjectConverter.DeserializeObject<T>(KDObjectConverter.SerializeObject(this));
        }

        /// <summary>
        /// 加载文本数据
        /// </summary>
        /// <param name="message"></param>
        /// <param name="description"></param>
        private void LoadData(string message, string description)
        {
            // Covers the string and exception constructors, which set no Id themselves.
            if (string.IsNullOrWhiteSpace(this.Id))
            {
                this.Id = Guid.NewGuid().ToString();
            }
            string msg;
            // Strips any number prefix from the message before it is stored; the computed number
            // is discarded.
            KDBizTipsInfoBase.RegularNumber("", message, null, out msg);
            string tempDes = description;
            // For example, a 250-character message keeps its first 200 characters and a
            // 1200-character description keeps its first 1000.
            if (!string.IsNullOrWhiteSpace(msg) && msg.Length > 200)
            {
                msg = msg.Substring(0, 200);
            }
            if (!string.IsNullOrWhiteSpace(tempDes) && tempDes.Length > 1000)
            {
                tempDes = tempDes.Substring(0, 1000);
            }
            this.Message = new LocaleValue(msg);
            this.Description = new LocaleValue(tempDes);
        }

        /// <summary>
        /// Order matters. The tip's own {BR} and {Number} placeholders are filled first. Next,
        /// def's message is normalized only to load its captured fragments into arg, and arg then
        /// fills in those values. Exception placeholders come last, and only when ExceptionInfo has
        /// a stack trace.
        /// </summary>
        public void LoadMsgArg(KDBizTipsMsgArgs arg, IBizTipsInfo def)
        {
            string raMes = FillIn(Message);
            string raDes = FillIn(Description);

            if (arg == null)
            {
                arg = new KDBizTipsMsgArgs();
            }
            if (def != null)
            {
                // The return value is discarded; only the values put into arg matter here.
                RegularMessage(def.Message.ToString(), arg);
            }
            raMes = arg.FillIn(raMes);

            raDes = arg.FillIn(raDes);
            ExceptionInfo exp = this.ExceptionInfo;
            if (!exp.IsEmpty())
            {
                raMes = exp.FillIn(raMes);
                raDes = exp.FillIn(raDes);
            }
            // A blank message leaves Message and Description unchanged; a blank description
            // becomes a single space before LoadData.
            if (!string.IsNullOrWhiteSpace(raMes))
            {
                if (string.IsNullOrWhiteSpace(raDes))
                {
                    raDes = " ";
                }
                LoadData(raMes, raDes);
            }
        }

        /// <summary>
        /// A null value gives an empty string rather than an error.
        /// </summary>
        public string FillIn(LocaleValue input)
        {
            string reVal = string.Empty;
            if (input != null)
            {
                string rawVal = input.ToString();
                reVal = FillIn(rawVal);
            }
            return reVal;
        }

        /// <summary>
        /// input must not be null. {BR} becomes a CRLF line break, and a null Number removes the
        /// {Number} placeholder.
        /// </summary>
        public string FillIn(string input)
        {
            string reVal = input;
            reVal = reVal.Replace(GetParaPlaceHolder(C_BR), "\r\n");
            reVal = reVal.Replace(GetParaPlaceHolder(C_Number), this.Number);
            return reVal;
        }

        /// <summary>
        /// Get MD5 
        /// </summary>
        /// <param name="strtmp"></param>
        /// <returns></returns>
        public static string GetMD5String(string strtmp)
        {
            string reVal = string.Empty;
            StringBuilder sb = new StringBuilder(); 
            using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create()) 
            { 
                // Hashes the UTF-8 bytes, so strtmp must not be null; each of the 16 bytes is
                // written as two uppercase hex characters, 32 in all.
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(strtmp));

                foreach (byte d in data)
                { 
                    sb.Append(d.ToString("X2")); 
                } 
            }
            reVal = sb.ToString();
            return reVal;
        }
    }
}
