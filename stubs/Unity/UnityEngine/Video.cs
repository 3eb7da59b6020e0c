// Stand-in (plain) for Unity's engine, which can't run here: the video player. No frames are
// decoded or drawn; Prepare fetches the clip (through the networking stand-in) and reads its
// length and frame count from the MP4 header, then the clip plays on engine time.
using System;
using System.Collections;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4,
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5,
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private string _url;
        private string _preparedUrl;
        private bool _preparing;
        private bool _playWhenPrepared;
        private bool _playing;
        private double _length;
        private double _time;
        private float _lastTick;

        public VideoRenderMode renderMode;
        public VideoAspectRatio aspectRatio;
        public RenderTexture targetTexture;
        public Renderer targetMaterialRenderer;

        public event EventHandler loopPointReached;

        public event EventHandler prepareCompleted;

        public event ErrorEventHandler errorReceived;

        public string url
        {
            get => _url;
            set
            {
                if (value != _url)
                {
                    Stop();
                    _url = value;
                }
            }
        }

        public bool isPrepared => _preparedUrl != null && _preparedUrl == _url;

        public bool isPlaying => _playing;

        public double time => _time;

        public ulong frameCount { get; private set; }

        public float frameRate { get; private set; }

        public long frame => frameRate <= 0 ? -1 : (long)(_time * frameRate);

        public void Prepare()
        {
            if (isPrepared || _preparing || string.IsNullOrEmpty(_url))
            {
                return;
            }
            _preparing = true;
            Engine.Host.StartCoroutine(Load(_url));
        }

        private IEnumerator Load(string clipUrl)
        {
            var request = UnityWebRequest.Get(clipUrl);
            yield return request.SendWebRequest();
            _preparing = false;
            if (clipUrl != _url || this == null)
            {
                yield break;
            }
            // Only data whose first box is ftyp counts as a video here. Unity also decodes other
            // containers such as WebM, which this stub reports through errorReceived as an error.
            var header = request.isNetworkError || request.isHttpError ? null : Mp4Header.Read(request.downloadHandler.data);
            if (header == null)
            {
                var message = request.error ?? "not a video";
                Debug.LogError($"VideoPlayer cannot play url {clipUrl}: {message}");
                _playWhenPrepared = false;
                errorReceived?.Invoke(this, message);
                yield break;
            }
            _length = header.Value.Seconds;
            frameCount = header.Value.Frames;
            frameRate = header.Value.Rate;
            _preparedUrl = clipUrl;
            prepareCompleted?.Invoke(this);
            if (_playWhenPrepared)
            {
                Play();
            }
        }

        /// <summary>
        /// Plays the prepared clip; an unprepared one is prepared first and then plays.
        /// </summary>
        public void Play()
        {
            if (!isPrepared)
            {
                _playWhenPrepared = true;
                Prepare();
                return;
            }
            _playWhenPrepared = false;
            if (_time >= _length)
            {
                _time = 0;
            }
            _playing = true;
            _lastTick = Time.time;
            Debug.Log($"[video] play {_url} from {_time:0.#} s of {_length:0.#} s");
        }

        public void Pause()
        {
            Tick();
            _playWhenPrepared = false;
            _playing = false;
        }

        public void Stop()
        {
            _playWhenPrepared = false;
            _playing = false;
            _time = 0;
        }

        public void SetDirectAudioMute(ushort trackIndex, bool mute)
        {
            // Only logs the request. Unity mutes or unmutes the given audio track when audio goes
            // directly to the output device.
            Debug.Log($"[video] track {trackIndex} mute {mute}");
        }

        private void Update()
        {
            Tick();
        }

        private void Tick()
        {
            if (!_playing)
            {
                return;
            }
            _time += Time.time - _lastTick;
            _lastTick = Time.time;
            if (_time >= _length)
            {
                _time = _length;
                _playing = false;
                loopPointReached?.Invoke(this);
            }
        }
    }

    /// <summary>
    /// Length, frame count and rate from an MP4 file's boxes (mvhd, mdhd, stts).
    /// </summary>
    internal struct Mp4Header
    {
        public double Seconds;
        public ulong Frames;
        public float Rate;

        public static Mp4Header? Read(byte[] data)
        {
            if (data == null || data.Length < 8 || ReadType(data, 4) != "ftyp")
            {
                return null;
            }
            uint movieScale = 0, movieDuration = 0, mediaScale = 0;
            ulong samples = 0;
            uint delta = 0;
            Walk(data, 0, data.Length, (type, start, end) =>
            {
                switch (type)
                {
                    case "mvhd":
                        movieScale = ReadUInt(data, start + 12);
                        movieDuration = ReadUInt(data, start + 16);
                        break;
                    case "mdhd":
                        mediaScale = ReadUInt(data, start + 12);
                        break;
                    case "stts":
                        var entries = ReadUInt(data, start + 4);
                        for (var i = 0; i < entries; i++)
                        {
                            samples += ReadUInt(data, start + 8 + i * 8);
                            delta = ReadUInt(data, start + 12 + i * 8);
                        }
                        break;
                }
            });
            if (movieScale == 0)
            {
                return null;
            }
            var rate = mediaScale > 0 && delta > 0 ? (float)mediaScale / delta : 0;
            return new Mp4Header { Seconds = (double)movieDuration / movieScale, Frames = samples, Rate = rate };
        }

        private static void Walk(byte[] data, int from, int to, Action<string, int, int> visit)
        {
            var offset = from;
            while (offset + 8 <= to)
            {
                var size = (int)ReadUInt(data, offset);
                var type = ReadType(data, offset + 4);
                if (size < 8 || offset + size > to)
                {
                    return;
                }
                if (type == "moov" || type == "trak" || type == "mdia" || type == "minf" || type == "stbl")
                {
                    Walk(data, offset + 8, offset + size, visit);
                }
                else
                {
                    visit(type, offset + 8, offset + size);
                }
                offset += size;
            }
        }

        private static uint ReadUInt(byte[] data, int offset) => (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);

        private static string ReadType(byte[] data, int offset) => System.Text.Encoding.ASCII.GetString(data, offset, 4);
    }
}
