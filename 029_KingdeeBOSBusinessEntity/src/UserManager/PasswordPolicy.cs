/*
 * Wraps a DynamicObject record holding password policy settings and exposes each stored field as a
 * typed property. Every property reads or writes one key of the wrapped DataEntity directly, so
 * changes go straight into the underlying object. Getters go through Convert, so a null value
 * reads as 0, false or an empty string rather than throwing. A DynamicObject converts implicitly
 * into this wrapper. CharTypes maps three separate boolean fields onto one list of CharacterType
 * values.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 用于存储密码策略
    /// </summary>
    public class PasswordPolicy:DynamicObjectView
    {
        #region constructor
        /// <summary>
        /// Wraps the given record; the base class exposes it as DataEntity, which every property
        /// below reads and writes by key.
        /// </summary>
        public PasswordPolicy(DynamicObject obj)
            : base(obj)
        { }

        #endregion

        #region operator
        /// <summary>
        /// Lets a DynamicObject be assigned or passed where a PasswordPolicy is expected; each
        /// conversion creates a new wrapper.
        /// </summary>
        public static implicit operator PasswordPolicy(DynamicObject obj)
        {
            if (obj == null)
            {
                // A null record gives a null policy rather than a wrapper, so callers must check
                // before reading properties.
                return null;
            }
            return new PasswordPolicy(obj);
        }
        #endregion 

        #region static
        /// <summary>
        /// Initialised once with the class and shared by all its users; being readonly, the
        /// reference cannot be replaced.
        /// </summary>
        public static readonly DynamicObjectType PasswordPolicyType = new DynamicObjectType("PasswordPolicy");
        #endregion

        #region props
        public Int64 Id
        {
            get
            {
                // This key has no F prefix, unlike the other fields; Convert.ToInt64 reads a null
                // as 0, so an unset id shows as 0.
                return Convert.ToInt64(DataEntity["Id"]);
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }
        
        /// <summary>
        /// 最小长度
        /// </summary>
        public int MinLength
        {
            get
            {
                // Convert.ToInt32 accepts a number or numeric string and reads null as 0; no range
                // check happens here, so a negative length is stored and returned as given.
                return Convert.ToInt32(DataEntity["FMinLength"]);
            }
            set
            {
                DataEntity["FMinLength"] = value;
            }
        }

        /// <summary>
        /// 强制启用密码策略
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                // Convert.ToBoolean reads null as false; a string value must be "True" or "False"
                // in any case, and other text throws FormatException.
                return Convert.ToBoolean(DataEntity["IsMandatory"]);
            }
            set
            {
                DataEntity["IsMandatory"] = value;
            }
        }

        /// <summary>
        /// 必须包含的字符类型
        /// 1:数字,2:字母,3:特殊
        /// </summary>
        private List<CharacterType> _charTypes = new List<CharacterType>();
        public List<CharacterType> CharTypes
        {
            get
            {
                // One list is reused for every read: each get clears and refills it, so a list
                // returned earlier changes on the next read, and adding to it never writes back to
                // the three fields; assign a new list instead.
                _charTypes.Clear();
                // Order is fixed as Numbers, Characters, SpecialChars; e.g. FNumbers true,
                // FCharacters false and FSpecialChars true give [Numbers, SpecialChars].
                if (DataEntity["FNumbers"] != null && Convert.ToBoolean(DataEntity["FNumbers"]))
                {
                    _charTypes.Add(CharacterType.Numbers);
                }
                if (DataEntity["FCharacters"] != null && Convert.ToBoolean(DataEntity["FCharacters"]))
                {
                    _charTypes.Add(CharacterType.Characters);
                }
                if (DataEntity["FSpecialChars"] != null && Convert.ToBoolean(DataEntity["FSpecialChars"]))
                {
                    _charTypes.Add(CharacterType.SpecialChars);
                }
                return _charTypes;
            }
            set
            {
                // Types missing from value are switched off, so the getter returns exactly the
                // types assigned. A null value throws.
                // Duplicates do no harm, and other enum values are ignored.
                DataEntity["FNumbers"] = false;
                DataEntity["FCharacters"] = false;
                DataEntity["FSpecialChars"] = false;
                foreach (CharacterType ct in value)
                {
                    switch (ct)
                    {
                        case CharacterType.Numbers:
                            DataEntity["FNumbers"] = true;
                            break;
                        case CharacterType.Characters:
                            DataEntity["FCharacters"] = true;
                            break;
                        case CharacterType.SpecialChars:
                            DataEntity["FSpecialChars"] = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 启用密码有效
        /// </summary>
        public bool EnableValid
        {
            get
            {
                // Flag and day count are separate fields: setting one never changes the other, so
                // ValidDays stays stored while this flag is false.
                return Convert.ToBoolean(DataEntity["FEnableValid"]);
            }
            set
            {
                DataEntity["FEnableValid"] = value;
            }
        }
        /// <summary>
        /// 过期天数
        /// </summary>
        public int ValidDays
        {
            get
            {
                // No range check; zero or negative day counts are stored as given.
                return Convert.ToInt32(DataEntity["FValidDays"]);
            }
            set
            {
                DataEntity["FValidDays"] = value;
            }
        }
        /// <summary>
        /// 启用过期提醒
        /// </summary>
        public bool EnableAlert
        {
            get
            {
                // Kept in its own field; nothing here ties it to EnableValid, so both can be set
                // in any combination.
                return Convert.ToBoolean(DataEntity["FEnableAlert"]);
            }
            set
            {
                DataEntity["FEnableAlert"] = value;
            }
        }
        /// <summary>
        /// 提前时间
        /// </summary>
        public int AlertDays
        {
            get
            {
                // Like the other day counts, a null value reads as 0.
                return Convert.ToInt32(DataEntity["FAlertDays"]);
            }
            set
            {
                DataEntity["FAlertDays"] = value;
            }
        }
        /// <summary>
        /// 启用修改提醒
        /// </summary>
        public bool EnableModify
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableModify"]);
            }
            set
            {
                DataEntity["FEnableModify"] = value;
            }
        }
        /// <summary>
        /// 上次修改密码天数
        /// </summary>
        public int ModifyDays
        {
            get
            {
                return Convert.ToInt32(DataEntity["FModifyDays"]);
            }
            set
            {
                DataEntity["FModifyDays"] = value;
            }
        }
        /// <summary>
        /// 启用修改提醒时间提前
        /// </summary>
        public bool EnableModifyAlert
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableModifyAlert"]);
            }
            set
            {
                DataEntity["FEnableModifyAlert"] = value;
            }
        }
        /// <summary>
        /// 修改提醒时间提前
        /// </summary>
        public int ModifyAlertDays
        {
            get
            {
                return Convert.ToInt32(DataEntity["FModifyAlertDays"]);
            }
            set
            {
                DataEntity["FModifyAlertDays"] = value;
            }
        }

        /// <summary>
        /// 禁用最近密码匹配
        /// </summary>
        public bool EnableNotRepeat
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableNotRepeat"]);
            }
            set
            {
                DataEntity["FEnableNotRepeat"] = value;
            }
        }

        /// <summary>
        /// 天数范围
        /// </summary>
        public int NotRepeatDays
        {
            get
            {
                return Convert.ToInt32(DataEntity["FNotRepeatDays"]);
            }
            set
            {
                DataEntity["FNotRepeatDays"] = value;
            }
        }


        /// <summary>
        /// 禁用通行证密码
        /// </summary>
        public bool DisableSysPWD
        {
            get
            {
                // DisableSysPWD and EnableSysPWD are two independent fields; no setter clears the
                // other, so both can read true at once.
                return Convert.ToBoolean(DataEntity["FDisableSysPWD"]);
            }
            set
            {
                DataEntity["FDisableSysPWD"] = value;
            }
        }
        /// <summary>
        /// 启用通行证密码
        /// </summary>
        public bool EnableSysPWD
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableSysPWD"]);
            }
            set
            {
                DataEntity["FEnableSysPWD"] = value;
            }
        }

        /// <summary>
        /// 密码个数
        /// </summary>
        public int SysPWDCount
        {
            get
            {
                // No bounds are enforced on this count here; a null value reads as 0.
                return Convert.ToInt32(DataEntity["FSysPWDCount"]);
            }
            set
            {
                DataEntity["FSysPWDCount"] = value;
            }
        }

        /// <summary>
        /// 启用错误锁定
        /// </summary>
        public bool EnableErrorLock
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableErrorLock"]);
            }
            set
            {
                DataEntity["FEnableErrorLock"] = value;
            }
        }
        /// <summary>
        /// 错误次数锁定
        /// </summary>
        public int ErrorLockCount
        {
            get
            {
                // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
                // on a value outside int range.
                return Convert.ToInt32(DataEntity["FErrorLockCount"]);
            }
            set
            {
                DataEntity["FErrorLockCount"] = value;
            }
        }
        /// <summary>
        /// 启用自动解锁
        /// </summary>
        public bool EnableAutoUnlock
        {
            get
            {
                return Convert.ToBoolean(DataEntity["FEnableAutoUnlock"]);
            }
            set
            {
                DataEntity["FEnableAutoUnlock"] = value;
            }
        }

        /// <summary>
        /// 锁定天数
        /// </summary>
        public int HowLongUnlock
        {
            get
            {
                return Convert.ToInt32(DataEntity["FHowLongUnlock"]);
            }
            set
            {
                DataEntity["FHowLongUnlock"] = value;
            }
        }

        /// <summary>
        /// 时间单位
        /// </summary>
        public TimeUnit TimeUnit
        {
            get
            {
                // The cast does not check that the number names a defined TimeUnit member; an
                // unknown number gives an undefined enum value, and null gives (TimeUnit)0.
                return (TimeUnit)Convert.ToInt32(DataEntity["FTimeUnit"]);
            }
            set
            {
                // Stored as text, unlike the other fields; the getter parses it with
                // Convert.ToInt32, so the round trip relies on GetHashCode returning the enum's
                // integer value.
                DataEntity["FTimeUnit"] = value.GetHashCode().ToString();
            }
        }

        /// <summary>
        /// 默认密码
        /// </summary>
        public string DefaultPWD
        {
            get
            {
                // Convert.ToString reads null as an empty string, so an unset default and an empty
                // one look the same to callers.
                return Convert.ToString(DataEntity["FDefaultPWD"]);
            }
            set
            {
                DataEntity["FDefaultPWD"] = value;
            }
        }
        #endregion

    }


}
