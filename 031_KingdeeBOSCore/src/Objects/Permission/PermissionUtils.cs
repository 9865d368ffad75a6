/*
 * Keeps three process-wide lookup tables for permission handling, all created in the static
 * constructor. A fixed map turns permission item ids into short codes, and a fixed set lists the
 * permission item ids for which data rules may be set. A third map hands out integer codes for
 * business object type ids on first request, filled lazily by TryGetObjectTypeCode under a lock.
 * Callers need no setup call, since the runtime runs the static constructor before any member is
 * first used.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Permission
{
    public static class PermissionUtils
    {
        /// <summary>
        /// 权限项目Id和表格编码对应关系
        /// </summary>
        public static DictionaryIgnoreCaseContianer<string> PermissionItemIdMapContianer { get;private set; }

        /// <summary>
        /// The object type map starts empty, so its codes depend on the order in which ids are
        /// first requested in this process.
        /// </summary>
        static PermissionUtils()
        {
            ObjectTypeIdMapContianer = new DictionaryIgnoreCaseContianer<int>();
            var container = new DictionaryIgnoreCaseContianer<string>();
            // Each key is a 32-character hex id and each value its short code; the codes run
            // through single characters first.
            container.TryAdd("6e44119a58cb4a8e86f6c385e14a17ad", "1");
            container.TryAdd("f323992d896745fbaab4a2717c79ce2e", "2");
            container.TryAdd("fce8b1aca2144beeb3c6655eaf78bc34", "3");
            container.TryAdd("8dfa91ae26774d7ea46b29e29ecb3044", "4");
            container.TryAdd("1ce1e2c39990476d900a34b07d664343", "5");
            container.TryAdd("47afe3d45bc84016b416a1206e121d45", "6");
            container.TryAdd("24f64c0dbfa945f78a6be123197a63f5", "7");
            container.TryAdd("e74ced203de9497f84724e86b17fde13", "8");
            container.TryAdd("e48e2e1e5eb94f058306a5e88a8019ed", "9");
            container.TryAdd("dd4d4cb1f143409da5777ec417cff26b", "a");
            container.TryAdd("e4d6cdd9125a4ee5a32a4c27c12dadc9", "b");
            container.TryAdd("4ce350fdd203407cab4939d50f0022cc", "c");
            container.TryAdd("2c45dcba62b4438c9aedcf0a715a4e26", "d");
            container.TryAdd("9e304c9893744573b4e3708e99e14877", "e");
            container.TryAdd("c237d3ce33594899bcbf697563eeb4e2", "f");
            container.TryAdd("5aca03ef63434e8cbc85c7c5a6f182b5", "g");
            container.TryAdd("b2f631e51ab041d491ff0aa345ce67f8", "h");
            container.TryAdd("054bfd75d1c24294ac6d904c1e6c255d", "i");
            container.TryAdd("005056941481a34f11e3240b4f178b21", "j");
            container.TryAdd("85a827bc453e4393b78806ec5c8e2042", "k");
            container.TryAdd("6798a01b338c4f6689a469434d1e85d8", "l");
            container.TryAdd("da707f85cea24e8cb2201aaca441c4ce", "m");
            container.TryAdd("b53a6f0e0fe549daa1458ca49576ed70", "n");
            container.TryAdd("fc118492fd6945bba5d6b9aad1532828", "o");
            container.TryAdd("951536e27d97449ea84e68df6cd8435d", "p");
            container.TryAdd("d09da0cfa98e41a8ae07f904f639b527", "q");
            container.TryAdd("cee8a905ab20428485498c761ae7a3a1", "r");
            container.TryAdd("fc7c9764bfbd4a94abdea1f692cc1680", "s");
            container.TryAdd("2c7128dc442a41faa9eb76275f393a82", "t");
            container.TryAdd("27a5af531c5c4bd591f0337d59d67f67", "u");
            container.TryAdd("1ff7fbd3148440809820b8f039a228a9", "v");
            container.TryAdd("5a0291ae73a54fee9abcdca6c5309ce6", "w");
            container.TryAdd("59c5e82ba0344251b3a27d24f7627ea5", "x");
            container.TryAdd("058a98a8d7d4494286943578ac50b5e8", "y");
            container.TryAdd("be642ef970a947ceac9306e07d1dd20c", "z");
            // From here on the codes are two characters long, so callers must not assume a code is
            // one character.
            container.TryAdd("ae71a4d16d41448a89aeb042ce5e6875", "a1");
            container.TryAdd("1aef314349a1454c9519f793490bd9e1", "b2");
            container.TryAdd("63d19c871a2e44eb987c751461c40c1d", "c3");
            container.TryAdd("c93f98e08ef348da96d8210c122e6a9f", "d4");
            container.TryAdd("7bfd78f5cc574caf85e34cdcb2a05fe0", "e5");
            container.TryAdd("8f71c3b3edff4368b21a4ebf2cb3559a", "f6");
            container.TryAdd("DD30872DFB58469AAB53603CDF081233", "g7");
            container.TryAdd("E7F503423E9D4EE8A1B78BC8F84D36F1", "h8");
            container.TryAdd("4fbb6315a3404f94ab9b32bf3710f927", "i9");
            container.TryAdd("273a64635b1a42299791b3e33d36f826", "ja");
            container.TryAdd("e92fc2cf27eb43e7b287cd0e4cc44954", "kb");
            container.TryAdd("e8aae40da78845cfb232e5f9ae999d29", "lc");
            container.TryAdd("c7158fba98934548ba82a744d3979d0f", "md");
            container.TryAdd("c69b26423c8a4ceeb256d3bffe6e0344", "ne");
            container.TryAdd("a6e08b7dfffc41c89b632ae472bff4df", "of");
            container.TryAdd("eb35b1470fb64fd4a9a53a58b9cf7182", "pg");
            container.TryAdd("5b6f8dc01a5c43388cf7d93c3063f924", "qh");
            container.TryAdd("3d609f6910784ac88276b7b432346f15", "ri");
            container.TryAdd("1046d14017fd45dbaff9b1fe4affe0c6", "sj");
            container.TryAdd("8c58ee3c2a7f4de8a1bd481ce37f10a3", "tk");
            container.TryAdd("b9fdbd57c6c34bd49d9e668ce35418d2", "ul");
            container.TryAdd("f0cf4d45f8c943d795ec07f18b238781", "vm");
            container.TryAdd("9926a6de14fb4dc2a533c2fbc2a33cf8", "wn");
            // Assigned only after every entry is added; the private setter lets outside code read
            // the map but not replace it.
            PermissionItemIdMapContianer = container;
            // Ids allowed to carry data rules; five of the eight are also keys of the map above,
            // and the other three are not.
            var allowContainer = new HasetIgnoreCaseContianer();
            allowContainer.TryAdd("6e44119a58cb4a8e86f6c385e14a17ad");
            allowContainer.TryAdd("f323992d896745fbaab4a2717c79ce2e");
            allowContainer.TryAdd("47afe3d45bc84016b416a1206e121d45");
            allowContainer.TryAdd("24f64c0dbfa945f78a6be123197a63f5");
            allowContainer.TryAdd("e4d6cdd9125a4ee5a32a4c27c12dadc9");
            allowContainer.TryAdd("005056947558a2a611e3e718eb95beff");
            allowContainer.TryAdd("005056947558a2a611e3e718bf2cea67");
            allowContainer.TryAdd("43da5e07837a498bb1d6994e3a16c43d");
            AllowSetDataRulePermissionIdContianer = allowContainer;
        }

        static HasetIgnoreCaseContianer AllowSetDataRulePermissionIdContianer { get; set; }

        /// <summary>
        /// Maps business object type ids to codes given out on first request; nothing in this class
        /// removes entries, so a code stays fixed for the life of the process.
        /// </summary>
        static DictionaryIgnoreCaseContianer<int> ObjectTypeIdMapContianer { get; set; }

        /// <summary>
        /// Returns the allowed ids as a list, for callers that need all of them rather than a
        /// single check.
        /// </summary>
        public static List<string> GetAllowSetDataRulePermissionIds()
        {
            return AllowSetDataRulePermissionIdContianer.GetItems();
        }
        public static bool IsContiansAllowSetDataRule(string permissionItemId)
        {
            // Null or empty ids are turned away before reaching the set, so they always yield
            // false.
            if (string.IsNullOrEmpty(permissionItemId)) { return false; }
            // Any other id is true only if it is one of the eight added in the static constructor.
            return AllowSetDataRulePermissionIdContianer.Contains(permissionItemId);
        }
        /// <summary>
        /// 根据业务对象Id获取业务对象Code
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public static int TryGetObjectTypeCode(string strObjectTypeId)
        {
            // Example: first requests for ids A then B return 1 and 2; a later request for A
            // returns 1 from the first lookup.
            int code;
            // Fast path without taking the lock: an id seen before returns its stored code at
            // once.
            if(ObjectTypeIdMapContianer.TryGetValue(strObjectTypeId,out code))
            {
                return code;
            }
            // Re-checking inside the lock covers a thread that added the same id while this one
            // waited; without it, this caller would compute a fresh code for an id that already
            // has one.
            lock (ObjectTypeIdMapContianer)
            {
                if(ObjectTypeIdMapContianer.TryGetValue(strObjectTypeId,out code))
                {
                    return code;
                }
                // New codes are numbered from one by current size. For example, with 3 entries the
                // next id gets 4. Adding is done under a lock, so each new id gets its own code.
                code = ObjectTypeIdMapContianer.Count + 1;
                ObjectTypeIdMapContianer.TryAdd(strObjectTypeId, code);
                return code;
            }
        }
    }
}
