/*
 * Drives a Unity VideoPlayer with its own controls for play, pause, mute, a time readout, a
 * progress slider and a full-screen toggle. Awake finds the controls by key through GameObjectRef
 * and hooks their clicks. SetUrl loads a clip paused in windowed mode, while SetUrlAndPlay loads
 * and starts one unless that clip is already playing. Update refreshes the time and progress each
 * frame, and state changes and full-screen toggles go out through OnPlayerStateChanged and
 * OnPlayerFull.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Fensabex.Infrastructure
{
    [RequireComponent(typeof(VideoPlayer))]
    public class QtVideoPlayer : MonoBehaviour
    {
        [SerializeField] public GameObject mVideoCanvas;

        [SerializeField] public Transform StartVideoPos;

        [SerializeField] public Transform VidoFullStartPos;

        private PlayerState _videoState;

        private bool _isMute;

        private GameObject mBg;
        private Text mCurrentTime;
        private QtButton mFullScreenBtn;
        private Text mMaxTime;
        private GameObject mPauseBtn;
        private GameObject mPlayMask;
        private Slider mProgressBar;

        private string url;


        [HideInInspector] public float Size = 1f;

        public VideoPlayer VideoPlayer { get; private set; }

        public event Action<PlayerState> OnPlayerStateChanged;
        public event Action<bool> OnPlayerFull;

        private void Awake()
        {
            VideoPlayer = GetComponent<VideoPlayer>();
            GameObjectRef go = GetComponent<GameObjectRef>();
            mBg = go["Bg"];
            mPauseBtn = go["Pause"];
            mPlayMask = go["PlayMask"];
            mCurrentTime = go["CurrentTime"].GetComponent<Text>();
            mMaxTime = go["MaxTime"].GetComponent<Text>();
            mProgressBar = go["ProgressBar"].GetComponent<Slider>();
            mFullScreenBtn = go["FullScreen"].GetComponent<QtButton>();

            // The button passes its toggle state with each click, and that state picks full screen
            // or windowed in FullScreenBtn_OnClick.
            mFullScreenBtn.OnClick += FullScreenBtn_OnClick;

            EventTriggerListener.Get(mPauseBtn).OnClick += Pause_OnClick;
            EventTriggerListener.Get(go["PlayBtn"]).OnClick += Play_OnClick;
            EventTriggerListener.Get(go["Voice"]).OnClick += Voice_OnClick;

            mMaxTime.text = string.Empty;

            VideoPlayer.loopPointReached += HandleOnLoopPointReached;
        }

        private void Start()
        {
            // Width and height are swapped, matching the -90 degree turn FullScreen gives the
            // player when it shows this background.
            mBg.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.height, Screen.width);
            mBg.SetActive(false);
        }

        public void SetUrl(string url)
        {
            Release();

            FullScreen(false);
            // The button is back in its first state, so the next tap goes to full screen again.
            mFullScreenBtn.IsActive = true;

            this.url = url;
            string videoPlayerUrl = ResourceService.Instance.GetVideoUrl(url);
            print("videoPlayerUrl= " + videoPlayerUrl);
            print("Set Video Player URL Start");
            VideoPlayer.url = videoPlayerUrl;
            print("Set Video Player URL End");

            mMaxTime.text = string.Empty;

            // The state is set to Playing and then the pause handler runs, so the clip ends up
            // loaded but paused, with the play mask shown and listeners told Pause.
            _videoState = PlayerState.Playing;
            if (_videoState == PlayerState.Playing)
            {
                Pause_OnClick(null);
            }
        }

        public void SetUrlAndPlay(string url)
        {
            //当前Video已经播放 
            if (VideoPlayer.url.IndexOf('/') != -1)
            {
                // Only the last path segment is compared, so with a current url ending in
                // /clips/intro.mp4, a call with intro.mp4 while the state is Playing returns
                // without reloading.
                string[] strs = VideoPlayer.url.Split('/');
                if (strs[strs.Length - 1] == url && _videoState == PlayerState.Playing)
                {
                    return;
                }
            }

            // Unlike SetUrl, this path leaves the full-screen layout and button as they are.
            Release();
            string videoPlayerUrl = ResourceService.Instance.GetVideoUrl(url);
            print("videoPlayerUrl= " + videoPlayerUrl);
            print("Set Video Player URL Start");
            VideoPlayer.url = videoPlayerUrl;
            print("Set Video Player URL End");

            mMaxTime.text = string.Empty;

            _videoState = PlayerState.Playing;
            if (_videoState == PlayerState.Playing)
            {
                Play_OnClick(null);
            }
        }

        public void Release()
        {
            // Frees the render texture's hardware resources; Unity recreates them the next time
            // the texture is used.
            VideoPlayer.targetTexture.Release();
        }

        public void Update()
        {
            if (VideoPlayer.isPlaying)
            {
                // Time and progress advance only while playing; frame 150 of 600 sets the slider
                // to 0.25.
                mCurrentTime.text = new TimeSpan(0, 0, (int) VideoPlayer.time).ToString("mm\\:ss");
                mProgressBar.value = VideoPlayer.frame / (float) VideoPlayer.frameCount;
            }

            // The total length is written once, on the first frame GetVideoLength returns a value;
            // both URL setters clear it so a new clip is measured again. The mm:ss format drops
            // hours, so 3700 seconds shows 01:40.
            if (string.IsNullOrEmpty(mMaxTime.text))
            {
                float? temp = GetVideoLength();
                if (temp != null)
                {
                    mMaxTime.text = new TimeSpan(0, 0, (int) temp.Value).ToString("mm\\:ss");
                }
            }
        }

        public void Pause_OnClick(GameObject obj)
        {
            _videoState = PlayerState.Pause;
            VideoPlayer.Pause();
            mPlayMask.SetActive(true);
            mPauseBtn.gameObject.SetActive(false);
            if (OnPlayerStateChanged != null)
            {
                OnPlayerStateChanged(PlayerState.Pause);
            }
        }
        
        public void Play_OnClick(GameObject obj)
        {
            _videoState = PlayerState.Playing;
            if (VideoPlayer.url == null) return;
            VideoPlayer.Play();
            mPlayMask.SetActive(false);
            mPauseBtn.gameObject.SetActive(true);
            if (OnPlayerStateChanged != null)
            {
                OnPlayerStateChanged(PlayerState.Playing);
            }
        }

        /// <summary>
        /// 播放到尾部
        /// </summary>
        /// <param name="source"></param>
        private void HandleOnLoopPointReached(VideoPlayer source)
        {
            if (OnPlayerStateChanged != null)
            {
                OnPlayerStateChanged(PlayerState.PlayEnd);
            }
        }

        private void FullScreenBtn_OnClick(GameObject go, bool isActive)
        {
            if (OnPlayerFull != null)
            {
                OnPlayerFull(isActive);
            }

            FullScreen(isActive);
        }

        private void FullScreen(bool isActive)
        {
            if (isActive)
            {
                // Full screen turns the player -90 degrees about z, scales x and y by 1.778667 and
                // moves it to VidoFullStartPos; windowed restores the angle, applies Size and
                // returns to StartVideoPos.
                transform.localEulerAngles = new Vector3(0, 0, -90f);
                transform.localScale = new Vector3(1.778667f, 1.778667f, 1f);
                transform.position = VidoFullStartPos.position;
                mBg.SetActive(true);
            }
            else
            {
                transform.localEulerAngles = Vector3.zero;
                transform.localScale = Vector3.one * Size;
                transform.position = StartVideoPos.position;
                mBg.SetActive(false);
            }
        }

        public void ResetFullPlay()
        {
            // Goes through the full-screen button's click entry with a null event rather than
            // calling FullScreen, so the change takes the same path as a tap on the button.
            Pause_OnClick(null);
            mFullScreenBtn.OnPointerClick(null);
        }

        public void StartFullPlay()
        {
            Play_OnClick(null);
            mFullScreenBtn.OnPointerClick(null);
        }

        /// <summary>
        /// 视频总时长
        /// </summary>
        /// <returns></returns>
        private float? GetVideoLength()
        {
            // Both values are zero until the clip is prepared, which also keeps the division from
            // dividing by zero; 900 frames at 30 fps give 30 seconds.
            if (VideoPlayer.frameCount == 0 || VideoPlayer.frameRate == 0)
            {
                return null;
            }

            return VideoPlayer.frameCount / VideoPlayer.frameRate;
        }

        private void Voice_OnClick(GameObject obj)
        {
            _isMute = !_isMute;
            // Only audio track 0 is muted or unmuted, and the flag starts false, so the first tap
            // mutes.
            VideoPlayer.SetDirectAudioMute(0, _isMute);
        }
    }
}
