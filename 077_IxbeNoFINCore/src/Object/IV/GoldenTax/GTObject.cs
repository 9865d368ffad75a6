/*
 * Result and cache shapes for the 票之云 tax-disk calls. GTBaseResult holds the errcode and
 * description pair, yet the other result classes here declare those same two fields themselves
 * instead of inheriting it. Most of them put their payload in a property named sjd.
 * GTDiskInfoDetail is the widest detail: it holds every field of the base, IC and OC details, plus
 * jsph and two further four-field groups. GTCache pairs any object with an end time and leaves
 * expiry checks to its callers.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    public class GTBaseResult
    {
        /// <summary>
        /// 错误编码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }
    }
    /// <summary>
    /// Stores a value as object together with its end time. The class never compares endTime with
    /// the clock, so callers must check expiry themselves and cast cacheObj back to its type.
    /// </summary>
    public class GTCache
    {
        public GTCache(object cacheObject, DateTime endTime)
        {
            this.cacheObj = cacheObject;
            this.endTime = endTime;
        }

        /// <summary>
        /// Public setter, so an entry can be replaced or re-timed after construction.
        /// </summary>
        public object cacheObj { get; set; }

        public DateTime endTime { get; set; }
    }

    /// <summary>
    /// 票之云_开具发票_返回结果
    /// </summary>
    public class GTCreateIVResult
    {
        public string errcode { get; set; }

        public string description { get; set; }

        /// <summary>
        /// Same field name as ddh on the GTIVData request.
        /// </summary>
        public string ddh { get; set; }

        public List<GTCreateIVResultItem> lists { get; set; }
    }

    /// <summary>
    /// 票之云_税盘基础信息
    /// </summary>
    public class GTDiskBaseInfo
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public GTDiskBaseInfoDetail sjd { get; set; }
    }

    public class GTDiskBaseInfoDetail
    {
        public string qymc { get; set; }

        public string qynsrsbh { get; set; }

        public string qydzdh { get; set; }

        public string qykhhjzh { get; set; }

        public string jspjh { get; set; }

        public string csbz { get; set; }

        public string ssbz { get; set; }
    }

    /// <summary>
    /// 票之云_部门剩余收票分票信息
    /// </summary>
    public class GTDiskICInfo
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public GTDiskICInfoDetail sjd { get; set; }
    }

    public class GTDiskICInfoDetail
    {
        public string zyfpsyfs { get; set; }

        public string zyfpdm { get; set; }

        public string zyfphm { get; set; }

        public string zyfpkpxe { get; set; }
    }

    /// <summary>
    /// 票之云_税盘信息
    /// </summary>
    public class GTDiskInfo
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public GTDiskInfoDetail sjd { get; set; }
    }

    /// <summary>
    /// Fields repeat in groups of four with the suffixes syfs, dm, hm and kpxe. The ptfp group
    /// matches GTDiskOCInfoDetail, the zyfp group matches GTDiskICInfoDetail, and djdpfp and
    /// djdpzyfp add two more groups. Renaming a field in one class does not rename it in the
    /// others.
    /// </summary>
    public class GTDiskInfoDetail
    {
        public string qymc { get; set; }

        public string qynsrsbh { get; set; }

        public string qydzdh { get; set; }

        public string qykhhjzh { get; set; }

        public string jspjh { get; set; }

        public string jsph { get; set; }

        public string ptfpsyfs { get; set; }

        public string ptfpdm { get; set; }

        public string ptfphm { get; set; }

        public string ptfpkpxe { get; set; }

        public string zyfpsyfs { get; set; }

        public string zyfpdm { get; set; }

        public string zyfphm { get; set; }

        public string zyfpkpxe { get; set; }

        public string djdpfpsyfs { get; set; }

        public string djdpfpdm { get; set; }

        public string djdpfphm { get; set; }

        public string djdpfpkpxe { get; set; }

        public string djdpzyfpsyfs { get; set; }

        public string djdpzyfpdm { get; set; }

        public string djdpzyfphm { get; set; }

        public string djdpzyfpkpxe { get; set; }

        public string csbz { get; set; }

        public string ssbz { get; set; }
    }

    /// <summary>
    /// 票之云_开票员剩余开票信息
    /// </summary>
    public class GTDiskOCInfo
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public GTDiskOCInfoDetail sjd { get; set; }
    }

    public class GTDiskOCInfoDetail
    {
        public string ptfpsyfs { get; set; }

        public string ptfpdm { get; set; }

        public string ptfphm { get; set; }

        public string ptfpkpxe { get; set; }
    }
}
