/*
 * Gathers the material, demand, supply, reservation link, time zone row and result collections of
 * one data build into a single serializable object. The constructor creates every collection
 * empty, so callers can add to any of them at once without a null check.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.DynamicReport;
namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
    [Serializable]
    public class BuildDataOption
    {
        public BuildDataOption()
        {
            MaterialDatas = new List<DynamicObject>();
            MaterialIds = new List<long>();
            MaterialIdDataMap = new Dictionary<long, DynamicObject>();
            DemandDatas = new List<DynamicObject>();
            DemandKeyDataMap = new Dictionary<string, DynamicObject>();
            SupplyDatas = new List<DynamicObject>();
            // Unlike the demand map, each supply key maps to a list, so several supply rows can
            // share a key; a caller must create the list for a new key before appending to it.
            SupplyKeyDataMap = new Dictionary<string, List<DynamicObject>>();
            SupplyPlnKeyDataMap = new Dictionary<string, List<DynamicObject>>();
            ReservelinkDatas = new List<DynamicObject>();
            MtrlAuxNameMap = new Dictionary<string, string>();
            HsDemandKeys = new HashSet<string>();   // 需求关键字集合
            HsSupplyKeys = new HashSet<string>();   // 供应关键字集合
            HsExpMsgKeys = new HashSet<string>();  // 异常消息关键字集合
            TimeZoneRows = new List<PLNTimeZoneField>();
            ResultDatas = new List<DynamicObject>();
        }

        public List<DynamicObject> MaterialDatas { get; set; }
        /// <summary>
        /// These auto-properties are independent, so nothing here keeps the ID list and the ID map
        /// in step with MaterialDatas.
        /// </summary>
        public List<long> MaterialIds { get; set; }
        public Dictionary<long, DynamicObject> MaterialIdDataMap { get; set; }

        /// <summary>
        /// 需求数据
        /// </summary>
        public List<DynamicObject> DemandDatas { get; set; }
        /// <summary>
        /// 需求 key数据集合 一个key对应 一个数据
        /// </summary>
        public Dictionary<string, DynamicObject> DemandKeyDataMap { get; set; }
        /// <summary>
        /// 供应数据
        /// </summary>
        public List<DynamicObject> SupplyDatas { get; set; }
        /// <summary>
        /// 供应 key数据集合 一个key对应 多个数据 一对多关系
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupplyKeyDataMap { get; set; }
        /// <summary>
        /// 供应 key数据集合 计划供应 一个key对应 多个数据 一对多关系
        /// </summary>
        public Dictionary<string, List<DynamicObject>> SupplyPlnKeyDataMap { get; set; }
        /// <summary>
        /// 预留链接数据
        /// </summary>
        public List<DynamicObject> ReservelinkDatas { get; set; }

        /// <summary>
        /// 物料辅助属性名称Map
        /// </summary>
        public Dictionary<string, string> MtrlAuxNameMap { get; set; }

        /// <summary>
        /// 时区行
        /// </summary>
        public List<PLNTimeZoneField> TimeZoneRows { get; set; }


        /// <summary>
        /// Being hash sets, these three collections ignore a repeated key, because Add returns
        /// false instead of adding it twice.
        /// </summary>
        public HashSet<string> HsDemandKeys { get; set; }

        public HashSet<string> HsSupplyKeys { get; set; }

        public HashSet<string> HsExpMsgKeys { get; set; }

        public List<DynamicObject> ResultDatas { get; set; }

        /// <summary>
        /// The constructor leaves this flag unset, so it starts as false.
        /// </summary>
        public bool MtoINVEmptyMapAny { get; set; }

    }
}
