/*
 * Maps column names to fixed integer positions for three row layouts: instance entries, link
 * entries and amount entries. In each map the first two names take 0 and 1, and every later name
 * is two above the one before it. The three dictionaries are static and mutable, so every caller
 * shares them. They use the default comparer, so lookups must match the key's case exactly (for
 * example "FEStatus").
 */
using System.Collections.Generic;

internal class FlowEntryColumnIndexes
{
    /// <summary>
    /// Positions for instance-entry columns, from FID at 0 up to FEStatus at 13. Even positions
    /// from 2 to 12 are not assigned.
    /// </summary>
    internal static Dictionary<string, int> InstanceEntryColumns = new Dictionary<string, int>
    {
        {
            "FID",
            0
        },
        {
            "FENTITYID",
            1
        },
        {
            "FENTRYID",
            3
        },
        {
            "FPARENTENTITYID",
            5
        },
        {
            "FPARENTENTRYID",
            7
        },
        {
            "FPARENTROWID",
            9
        },
        {
            "FAMOUNT",
            11
        },
        {
            "FEStatus",
            13
        }
    };

    /// <summary>
    /// Positions for link-entry columns, from FROWNUM at 0 to FRULE at 9.
    /// </summary>
    internal static Dictionary<string, int> LinkEntryColumns = new Dictionary<string, int>
    {
        {
            "FROWNUM",
            0
        },
        {
            "FSRCID_ENTITYID",
            1
        },
        {
            "FSRCID_ENTRYID",
            3
        },
        {
            "FDESTID_ENTITYID",
            5
        },
        {
            "FDESTID_ENTRYID",
            7
        },
        {
            "FRULE",
            9
        }
    };

    /// <summary>
    /// Positions for amount-entry columns, from FENTITYID at 0 to FWIPFYQTY at 29. There is no FID
    /// key here, unlike the instance map.
    /// </summary>
    internal static Dictionary<string, int> AmountEntryColumns = new Dictionary<string, int>
    {
        {
            "FENTITYID",
            0
        },
        {
            "FENTRYID",
            1
        },
        {
            "FPARENTENTITYID",
            3
        },
        {
            "FPARENTENTRYID",
            5
        },
        {
            "FPARENTROWID",
            7
        },
        {
            "FAMOUNT",
            9
        },
        {
            "FWIPQTY",
            11
        },
        {
            "FWSCQTY",
            13
        },
        {
            "FSTDLABORQTY",
            15
        },
        {
            "FSTDMANUFACTUREFEE",
            17
        },
        {
            "FSQTQTY",
            19
        },
        {
            "FWWDQTY",
            21
        },
        {
            "FSQTBASEQTY",
            23
        },
        {
            "FWWDBASEQTY",
            25
        },
        {
            "FISPFPRODUCTNO",
            27
        },
        {
            "FWIPFYQTY",
            29
        }
    };
}
