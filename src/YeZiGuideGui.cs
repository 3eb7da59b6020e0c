/*
 * Guide screen whose place-name buttons play a matching video. Init looks up its children by name
 * through GameObjectRef. It wires the back button, the guide overlay, the video background, each
 * PlaceNames entry and the player's state event. Open and Close slide the panel horizontally, and
 * after sliding in, the place names scale from zero to full size. Picking a place fetches the
 * guide video list and plays the first entry whose PlaceName equals the button's text. Tapping the
 * background, or reaching the end of playback, pauses and hides the player.
 */
using System.Linq;
using DG.Tweening;
using Fensabex.Infrastructure;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex
{
    public class YeZiGuideGui : BaseGui
    {
        public GameObject[] PlaceNames;
        private GameObject _guide;
        private GameObject _guider;
        private QtVideoPlayer _qtVideoPlayer;
        private GameObject _videoPlayer;
        private GameObject _videoBg;

        public override void Init()
        {
            base.Init();

            var gor = GetComponent<GameObjectRef>();
            _guide = gor["Guide"];
            _guider = gor["Guider"];
            _videoPlayer = gor["QtVideoPlayer"];
            _videoBg = gor["VideoBg"];
            _qtVideoPlayer = gor["QtVideoPlayer"].GetComponent<QtVideoPlayer>();


            EventTriggerListener.Get(gor["Back"]).OnClick += Back_OnClick;

            EventTriggerListener.Get(_guide).OnClick += Guide_OnClick;
            EventTriggerListener.Get(_videoBg).OnClick += VideoBg_OnClick;

            _qtVideoPlayer.OnPlayerStateChanged += VideoEnd_OnClick;

            foreach (var placeName in PlaceNames)
            {
                EventTriggerListener.Get(placeName).OnClick += PlaceName_OnClick;
            }
        }
        private void Back_OnClick(GameObject obj)
        {
            GuiManager.Instance.Close(this);
        }
        public override void Open()
        {
            _rectTransform.gameObject.SetActive(false);
            foreach (var placeName in PlaceNames)
            {
                placeName.transform.DOScale(new Vector3(0,0,1), .5f);
            }
            // A zero-length tween places the panel at x −1000, and base.Open runs when it
            // completes. The next tween slides the panel to 0 over 0.35 s. StartAnim then grows
            // the place names back from the zero scale set above.
            _rectTransform.DOAnchorPosX(-1000, 0).OnComplete(() =>
            {
                base.Open();
            });
            _rectTransform.DOAnchorPosX(0, 0.35f).OnComplete(() =>
            {
                StartAnim();
            });
        }

        public override void Close()
        {
            _rectTransform.DOAnchorPosX(-1000, 0.35f).OnComplete(() =>
            {
                base.Close();
            });
        }

        private void StartAnim()
        {
            print("放动画");
            foreach (var placeName in PlaceNames)
            {
                placeName.transform.DOScale(new Vector3(1, 1, 1), .5f);
            }
        }

        private void Guide_OnClick(GameObject obj)
        {
            _guide.SetActive(false);
        }

        private async void PlaceName_OnClick(GameObject obj)
        {
            // The place name is the text of the first Text found under the clicked button, so each
            // PlaceNames entry needs one.
            var name =obj.transform.GetComponentInChildren<Text>().text;
            var vidoes = await VideoUrlService.Instance.GetGuideVideos();
            // Matching uses exact string equality.
            var vide = vidoes.FirstOrDefault(p => p.PlaceName == name);
            if (vide != null)
            {
                _videoBg.SetActive(true);
                _videoPlayer.SetActive(true);
                _qtVideoPlayer.SetUrl(vide.VideoUrl);
                _qtVideoPlayer.Play_OnClick(null);
            }
            else
            {
                print("找不到对应视频");
            }
        }

        private void VideoBg_OnClick(GameObject obj)
        {
            _qtVideoPlayer.Pause_OnClick(null);
            _videoBg.SetActive(false);
            _videoPlayer.SetActive(false);
        }

        private void VideoEnd_OnClick(PlayerState state)
        {
            if (state == PlayerState.PlayEnd)
            {
                print("视频播放完成");
                // Only PlayEnd closes the player; other states are ignored.
                VideoBg_OnClick(null);
            }
        }

        public void CloseVideo()
        {
            if (_videoPlayer.activeSelf)
                VideoBg_OnClick(null);
        }

        public bool isVideo()
        {
            return _videoPlayer.activeSelf;
        }
    }
}
