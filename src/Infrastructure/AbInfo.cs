/*
 * Root of the JSON manifest: the summed file bytes, creation ticks and the per-file entries.
 */
using System.Collections.Generic;

namespace Fensabex.Infrastructure
{
    public class AbInfo
    {
        public long TotalSize { get; set; }

        public long CreateTimestamp { get; set; }

        public List<AbFileInfo> AbFileInfos { get; set; }
    }
}
