/*
 * Runs the projection room screen. On opening it slides in from the left, fetches the video list
 * from VideoUrlService and fills two lists, split by video category. Each list cell gets its video
 * URL and a thumbnail loaded through ImageCacheService. Clicking a cell shows the video panel and
 * starts playback, and clicking the video background pauses and hides it. Init must run before
 * Open, since it resolves the lists, player and panel from the GameObjectRef.
 */
using DG.Tweening;
using Fensabex.Infrastructure;
using TaldeTec;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex
{
    /// <summary>
    /// 投影室页面
    /// </summary>
    public class ProjectionRoomGui : BaseGui
    {
        private Toggle _combatToggle;
        /// <summary>战斗列表</summary>
        private ItemList _combatItemList;
        /// <summary>椰子君列表</summary>
        private ItemList _yeZiItemList;
        /// <summary>封装视频类</summary>
        private QtVideoPlayer _qtVideoPlayer;
        private GameObject _videoObj;
        /// <summary>保存投影室列表</summary>
        List<ProjectionRoomDto> _projectionRoomDtos;

        public override void Init()
        {
            base.Init();
            var gameObjectRef = GetComponent<GameObjectRef>();

            EventTriggerListener.Get(gameObjectRef["Back"]).OnClick += Back_OnClick;
            EventTriggerListener.Get(gameObjectRef["VideoBg"]).OnClick += VideoBg_OnClick;

            _combatToggle = gameObjectRef["Combat"].GetComponent<Toggle>();
            _combatItemList = gameObjectRef["Content1"].GetComponent<ItemList>();
            _yeZiItemList = gameObjectRef["Content2"].GetComponent<ItemList>();
            _qtVideoPlayer = gameObjectRef["QtVideoPlayer"].GetComponent<QtVideoPlayer>();
            _videoObj = gameObjectRef["VideoObj"];

            _combatToggle.isOn = true;
        }

        public override void Open()
        {
            // GetVideos is async void and is not awaited, so the lists fill in once the fetch
            // returns, possibly after the slide has finished.
            GetVideos();
            _rectTransform.gameObject.SetActive(false);
            // The zero-length tween snaps the hidden panel off-screen to x -1000, and base.Open
            // runs when that snap completes. The second tween then slides the panel to x 0 over
            // 0.35 seconds.
            _rectTransform.DOAnchorPosX(-1000, 0).OnComplete(() =>
            {
                base.Open();
            });
            _rectTransform.DOAnchorPosX(0, 0.35f);
        }

        public override void Close()
        {
            _rectTransform.DOAnchorPosX(-1000, 0.35f).OnComplete(() =>
            {
                base.Close();
            });
        }

        /// <summary>
        /// 获取视频接口
        /// </summary>
        private async void GetVideos() {
            _projectionRoomDtos = await VideoUrlService.Instance.GetProjectionRooms();
            // Combat entries go to the first list and Coco entries to the second; entries of any
            // other category appear in neither.
            List<ProjectionRoomDto> combat = _projectionRoomDtos.Where(p => p.VideoType == ProjectionVideoType.Combat).ToList();
            List<ProjectionRoomDto> yeZi = _projectionRoomDtos.Where(p => p.VideoType == ProjectionVideoType.Coco).ToList();

            _combatItemList.Reset();
            _yeZiItemList.Reset();
            for (int i = 0; i < combat.Count; i++)
            {
                _combatItemList.Refresh(i, combat[i], Draw);
            }
            for (int i = 0; i < yeZi.Count; i++)
            {
                _yeZiItemList.Refresh(i, yeZi[i], Draw);
            }

        }

        private void Back_OnClick(GameObject obj) {
            GuiManager.Instance.Close(this);
        }

        private async void Draw(ProjectionRoomDto dto, GameObject obj)
        {
            var videoImage = obj.GetComponent<VideoImage>();
            videoImage.SetUrl(dto.VideoUrl);
            // A click on the cell passes the stored URL to PlayVideo.
            videoImage.OnClick += PlayVideo;

            print(dto.VideoImage);
            print(ImageCacheService.Instance);
            // The thumbnail is awaited only after the click handler is attached, so a cell can
            // already play its video while its image is still loading.
            var t2d = await ImageCacheService.Instance.LoadTexture2DFromServer(dto.VideoImage);
            UnityUtils.ChangeImageSprite(obj.GetComponent<Image>(), t2d);
        }

        private void PlayVideo(string url) {
            _videoObj.SetActive(true);
            _qtVideoPlayer.SetUrl(url);
            _qtVideoPlayer.Play_OnClick(null);
        }

        private void VideoBg_OnClick(GameObject obj) {
            _qtVideoPlayer.Pause_OnClick(null);
            _videoObj.SetActive(false);
        }

        /// <summary>
        /// 关闭视频
        /// </summary>
        public void CloseVideo() {
            if (_videoObj.activeSelf)
            {
                VideoBg_OnClick(null);
            }
        }

        public bool IsVideo()
        {
            return _videoObj.activeSelf;
        }

    }
}
