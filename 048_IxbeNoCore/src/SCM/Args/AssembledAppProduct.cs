/*
 * Serializable pair of a 32-bit ID and a material ID, with no logic.
 */
using System;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class AssembledAppProduct
    {
        public Int32 Id { get; set; }
        public Int32 MaterialId { get; set; }
    }
}
