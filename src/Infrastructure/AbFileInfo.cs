/*
 * One manifest entry: a file's name, its length in bytes and its MD5 hex digest.
 */
namespace Fensabex.Infrastructure
{
    public class AbFileInfo
    {
        public string FileName { get; set; }

        public long FileSize { get; set; }

        public string MD5 { get; set; }
    }
}
