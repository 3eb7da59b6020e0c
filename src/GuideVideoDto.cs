/*
 * Holds one guide video entry read from JSON: place name, place id and video URL.
 */
namespace Fensabex
{
    /// <summary>
    /// 引导视频json类
    /// </summary>
    public class GuideVideoDto
    {
        public string PlaceName { get; set; }

        public int PlaceId { get; set; }

        public string VideoUrl { get; set; }
    }
}
