/*
 * Fetches guide and projection room video lists from REST endpoints, exposing the service through
 * a static Instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fensabex.Application.Common;
using uFrame.IOC;
using uFrame.Kernel;

namespace Fensabex
{
    public class VideoUrlService : SystemService
    {
        [Inject] public RestService RestService { get; set; }

        public static VideoUrlService Instance { get; set; }

        public override void Setup()
        {
            base.Setup();
            // Instance stays null until the framework runs Setup.
            Instance = this;
        }

        public async Task<List<GuideVideoDto>> GetGuideVideos()
        {
            var guideVideos =
                (await RestService.Get<List<GuideVideoDto>
                >("/services/app/GuideVideo/GetGuideVideos", null));
            // Returns only the Result part of the REST response.
            return guideVideos.Result;
        }

        public async Task<List<ProjectionRoomDto>> GetProjectionRooms()
        {
            var guideVideos =
                (await RestService.Get<List<ProjectionRoomDto>
                >("/services/app/GuideVideo/GetProjectionVideos", null));
            return guideVideos.Result;
        }
    }
}
