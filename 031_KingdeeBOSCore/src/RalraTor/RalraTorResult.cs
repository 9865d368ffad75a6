/*
 * Serializable status record for one RalraTor run: id, success and completion flags, numeric
 * status, message and progress.
 */
using System;

namespace Kingdee.BOS.Core.RalraTor
{
    [Serializable]
    public class RalraTorResult
    {
        public string Id { get; set; }

        public bool IsSuccessed { get; set; }

        public bool IsComplete { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }

        public RalraTorProgress Progess { get; set; }
    }
}
