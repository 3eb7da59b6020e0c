/*
 * One projection room video read from JSON: its URL, its thumbnail path, and the category that
 * picks its list.
 */
namespace Fensabex
{
    /// <summary>
    /// 投影室视频json类
    /// </summary>
    public class ProjectionRoomDto
    {
        public string VideoUrl { get; set; }

        public string VideoImage { get; set; }

        public ProjectionVideoType VideoType { get; set; }
    }
}
