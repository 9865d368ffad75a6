/*
 * Serializable message entry with a selection flag, its text and a MessageType; it has no
 * behaviour.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class InstallMessage
    {
       public bool IsSelected { get; set; }

       public string Message { get; set; }

       public MessageType Type { get; set; }
    }
}
