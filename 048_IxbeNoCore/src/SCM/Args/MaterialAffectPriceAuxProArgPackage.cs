/*
 * Groups price-affecting auxiliary property args by material id. AddArg appends an arg to that
 * material's list, creating the list on first use. GetArgs returns the whole list or null, and
 * GetArgItem scans that list for an aux property id.
 */
namespace IxbeNo.Core.SCM.Args
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class MaterialAffectPriceAuxProArgPackage
    {
        /// <summary>
        /// Keyed by material id. Each list keeps args in the order they were added and may hold
        /// several entries with the same aux property id.
        /// </summary>
        private Dictionary<long, List<MaterialAffectPriceAuxProArg>> Args = new Dictionary<long, List<MaterialAffectPriceAuxProArg>>();

        public void AddArg(long materialId, long auxPropertyId, int auxPropertyValueType)
        {
            // Only the first arg for a material creates its list. Later calls append without
            // checking for an existing aux property id, so duplicates are kept.
            if (this.Args.ContainsKey(materialId))
            {
                this.Args[materialId].Add(new MaterialAffectPriceAuxProArg(auxPropertyId, auxPropertyValueType));
            }
            else
            {
                this.Args[materialId] = new List<MaterialAffectPriceAuxProArg>();
                this.Args[materialId].Add(new MaterialAffectPriceAuxProArg(auxPropertyId, auxPropertyValueType));
            }
        }

        public List<MaterialAffectPriceAuxProArg> GetArgs(long materialId)
        {
            if (this.Args.ContainsKey(materialId))
            {
                return this.Args[materialId];
            }
            // An unknown material gives null rather than an empty list, so callers must check the
            // result, as GetArgItem does.
            return null;
        }

        public MaterialAffectPriceAuxProArg GetArgItem(long materialId, long auxPropertyId)
        {
            List<MaterialAffectPriceAuxProArg> args = GetArgs(materialId);
            if (args != null)
            {
                using (List<MaterialAffectPriceAuxProArg>.Enumerator enumerator = args.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        MaterialAffectPriceAuxProArg current = enumerator.Current;
                        // This is a linear scan. When an aux property id was added more than once,
                        // the earliest entry is returned.
                        if (auxPropertyId == current.AuxPropertyId)
                        {
                            return current;
                        }
                    }
                }
            }
            // Null covers both an unknown material and a known material with no matching aux
            // property.
            return null;
        }
    }
}
