/*
 * ISV describes an application provider and its product package by id, name, code and two
 * signatures, and can be serialized. Two ISV objects count as equal through == and != when both
 * signatures match, whatever their Id, Name or DevCode. IsKingdee decides by the Id alone.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS;
using System;

namespace Kingdee.BOS
{
    [Serializable]
    public class ISV
    {
        /// <summary>
        /// Text fields start empty rather than null, so two fresh instances compare equal under ==
        /// and IsKingdee returns false until Id is set.
        /// </summary>
        public ISV()
        {
            this.Name = string.Empty;
            this.ISVSignal = string.Empty;
            this.PackageSignal = string.Empty;
        }
        /// <summary>
        /// 获取或设置应用程序提供商的Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 获取或设置应用程序提供商的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置应用程序提供商的签名
        /// </summary>
        public string ISVSignal { get; set; }

        /// <summary>
        /// 获取或设置产品包的签名
        /// </summary>
        public string PackageSignal { get; set; }

        /// <summary>
        /// 获取或设置应用程序提供商的编码
        /// </summary>
        public string DevCode { get; set; }

        public static bool operator ==(ISV isv1, ISV isv2)
        {
            // The casts to object stop these null checks from calling this operator again and
            // recursing.
            if ((object)isv1 == null && (object)isv2 == null)
                return true;
            if ((object)isv1 == null || (object)isv2 == null)
                return false;
            if (object.ReferenceEquals(isv1, isv2))
                return true;

            // Only the provider and package signatures decide equality, so the same signatures
            // under different Id or Name values are still equal.
            bool flag = isv1.ISVSignal == isv2.ISVSignal && isv1.PackageSignal == isv2.PackageSignal;
            return flag;
        }
        public static bool operator !=(ISV isv1, ISV isv2)
        {
            return !(isv1 == isv2);
        }

        /// <summary>
        /// 是否为Kingdee的ISV
        /// </summary>
        /// <returns>true表示为Kingdee的ISV</returns>
        public bool IsKingdee()
        {
            // A null, empty or whitespace Id returns false instead of throwing on the Equals call
            // below.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Id))
            {
                return false;
            }
            // The comparison ignores case, so "kingdee" and "KINGDEE" both match.
            return this.Id.Equals("Kingdee", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
