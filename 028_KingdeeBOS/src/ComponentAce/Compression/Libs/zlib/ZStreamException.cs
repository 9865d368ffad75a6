/*
 * Defines the IOException subtype for zlib stream errors, which can be built with or without a
 * message.
 */
using System;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException:System.IO.IOException
    {
        public ZStreamException()
            : base()
        {
        }

        public ZStreamException(System.String s)
            : base(s)
        {
        }
    }
}
