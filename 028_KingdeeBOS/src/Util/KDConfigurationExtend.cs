/*
 * Reads typed values from a KDConfiguration's app settings. TryGetAppSettingValue fetches the
 * setting string for a key and converts it with Convert.ChangeType. It returns false with
 * default(T) when the configuration is null, the key or value is empty, or conversion fails, and
 * it logs conversion failures. The Int64 range method builds on it and also rejects values outside
 * optional bounds.
 */
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// KDConfiguration对象的扩展
    /// </summary>
    public static class KDConfigurationExtend
    {
        /// <summary>
        /// KDConfiguration对象的扩展，获取具体的AppSetting节点的值和数据类型
        /// </summary>
        public static bool TryGetAppSettingValue<T>(KDConfiguration kdConfiguration, string key, out T tValue) where T: struct
        {
            tValue = default(T);
            if (kdConfiguration != null && !string.IsNullOrEmpty(key))
            {
                var strKdAppSettingValue = kdConfiguration.GetAppSettingItemValue(key);
                if (!string.IsNullOrEmpty(strKdAppSettingValue))
                {
                    try
                    {
                        var tType = typeof(T);
                        var tCValue = Convert.ChangeType(strKdAppSettingValue, tType);
                        // ChangeType returns a boxed T, so the cast unboxes it: "30" with T int
                        // gives 30, while "abc" throws FormatException and lands in the catch.
                        tValue = (T)tCValue;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("BOS", $"the kd app setting value convert to the type value is error.", ex);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// KDConfiguration对象的扩展，获取具体的AppSetting节点的值和数据类型范围
        /// </summary>
        public static bool TryGeAppSettingtInt64RangeValue(KDConfiguration kdConfiguration, string key, out long iValue, long? maxValue = null, long? minValue = null)
        {
            iValue = 0;
            if (TryGetAppSettingValue(kdConfiguration, key, out long bValue))
            {
                // Bounds are inclusive: with maxValue 100, a setting of 100 passes and 101 returns
                // false with iValue left at 0.
                if (maxValue.HasValue && bValue > maxValue.Value)
                {
                    return false;
                }
                if (minValue.HasValue && bValue < minValue.Value)
                {
                    return false;
                }
                iValue = bValue;
                return true;
            }
            return false;
        }
    }
}
