/*
 * A list of strings under its own named type, adding no members.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    public class KDChartList : List<String>
    {

    }
}
