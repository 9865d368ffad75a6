// Stand-in for the XunTong open-API client (Kingdee.XT.Open): the answer shape of a person look-up.
using System.Collections.Generic;

namespace Kingdee.XT.Open.Result
{
    public class PersonResult
    {
        public List<PersonInfo> data { get; set; }
    }

    /// <summary>One person of a look-up answer; 005 reads no field of it.</summary>
    public class PersonInfo
    {
    }
}
