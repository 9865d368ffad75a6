/*
 * Empty EventArgs subclass for the before-set-organisation-value event.
 */
using System;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn.Args
{
  public class BeforeSetOrgValueEventArgs:EventArgs
  {
  }
}
