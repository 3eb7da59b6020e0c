/*
 * Plays audio on the AudioSource attached to the same object. A clip can be loaded by name through
 * ResourceService or passed in directly. Each playback starts a coroutine that runs an optional
 * callback once the clip stops or is replaced, but not when it was paused. OnEnable applies one of
 * two shared static volumes, chosen by Type. Update reports playback progress through
 * ProgressCallback. mAudioSource is set in KernelLoaded or OnEnable, and every play, pause and
 * query member reads it without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Infrastructure
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioHelper : uFrameComponent
    {
        /// <summary>
        /// Chooses which shared static volume OnEnable applies to this instance.
        /// </summary>
        public enum AudioType
        {
            Music = 0,
            Voice = 1,
        }

        public AudioType Type = AudioType.Voice;

        /// <summary>
        /// These volumes are shared by all instances but read only in OnEnable. Changing them
        /// affects an enabled instance only after it is disabled and enabled again.
        /// </summary>
        public static float AudioMusicVolume = 1;
        public static float AudioVoiceVolume = 1;

        public bool IsPlaying
        {
            get
            {
                return mAudioSource.isPlaying;
            }
        }

        public float Volumn
        {
            get { return mAudioSource.volume; }
        }

        public float Time
        {
            get { return mAudioSource.time; }
        }

        public bool IsPause
        {
            get
            {
                // True only when a clip is assigned, it is not playing, and time is past its start
                // and short of its length; a clip that played to its end is back at time 0. Stop
                // clears the clip, so a stopped source does not count as paused.
                return mAudioSource.clip != null && !mAudioSource.isPlaying && mAudioSource.time > 0 && mAudioSource.time < mAudioSource.clip.length;
            }
        }

        private float _curTime;
        /// <summary>
        /// Holds the AudioSource that RequireComponent guarantees on this object.
        /// </summary>
        AudioSource mAudioSource;

        public override void KernelLoaded()
        {
            base.KernelLoaded();

            mAudioSource = gameObject.GetComponent<AudioSource>();
        }

        void OnEnable()
        {
            // OnEnable can run before KernelLoaded, so the source is fetched here too if it is
            // still missing.
            if (!mAudioSource)
                mAudioSource = gameObject.GetComponent<AudioSource>();

            if (Type == AudioType.Music)
            {
                mAudioSource.volume = AudioHelper.AudioMusicVolume;
            }
            else
            {
                mAudioSource.volume = AudioHelper.AudioVoiceVolume;
            }

            // Logs the type followed by a label and the volume that was applied.
            print(Type + "音量 " + mAudioSource.volume);

        }

        /// <summary>
        /// The clip arrives later through the loader's callback, and playback starts only then. The
        /// wait is given the requested name, so it ends on its first check if the loaded clip's
        /// name differs from audioClipName.
        /// </summary>
        public void Play(string audioClipName, Action callback = null)
        {
            ResourceService.Instance.LoadAudioClipAsync(audioClipName, r =>
            {
                mAudioSource.clip = r;
                mAudioSource.Play();
                StartCoroutine(WaitForAudioFinish(audioClipName, callback));
            });
        }

        public async void PlayAsync(string audioClipName, Action callback = null)
        {
            // Awaits the Task overload of the loader, then plays the result through
            // Play(AudioClip).
            Play(await ResourceService.Instance.LoadAudioClipAsync(audioClipName), callback);
        }

        /// <summary>
        /// When a clip with a different name replaces a playing one, the earlier wait sees the name
        /// change and ends. Because the new clip is playing, IsPause is false, so the earlier
        /// callback runs at that point.
        /// </summary>
        public void Play(AudioClip clip, Action callback = null)
        {
            mAudioSource.clip = clip;
            mAudioSource.Play();
            StartCoroutine(WaitForAudioFinish(clip.name, callback));
        }


        /// <summary>
        /// After Pause, AudioSource.Play resumes from the paused time. A new wait is needed because
        /// the wait running before the pause ended without calling its callback.
        /// </summary>
        public void PlayAtferPause(Action callback = null)
        {
            if (mAudioSource.clip != null && mAudioSource.clip.name != null)
            {
                mAudioSource.Play();
                StartCoroutine(WaitForAudioFinish(mAudioSource.clip.name, callback));
            }
        }

        /// <summary>
        /// time is in seconds from the clip's start. It is set before Play so that playback begins
        /// at that point.
        /// </summary>
        public void PlayNow(float time, Action callback = null)
        {
            if (mAudioSource.clip != null)
            {
                mAudioSource.time = time;
                mAudioSource.Play();
                StartCoroutine(WaitForAudioFinish(mAudioSource.clip.name, callback));
            }
        }

        /// <summary>
        /// Checks once per frame until the source stops or the clip's name no longer matches
        /// audioName.
        /// </summary>
        IEnumerator WaitForAudioFinish(string audioName, Action callback)
        {
            yield return new WaitUntil(() =>
            {
                return !mAudioSource.isPlaying || audioName != mAudioSource.clip.name;
            });

            //  非人为强制暂停
            if (IsPause == false)
            {
                callback?.Invoke();
            }
        }

        public void Pause()
        {
            mAudioSource.Pause();
        }
        /// <summary>
        /// Clearing the clip makes IsPause false. It also leaves PlayAtferPause, PlayNow and
        /// PlayAgain doing nothing until a new clip is played.
        /// </summary>
        public void Stop()
        {
            mAudioSource.Stop();

            if (mAudioSource.clip != null)
            {
                mAudioSource.clip = null;
            }
        }

        /// <summary>
        /// Sets the volume for this instance only. The next OnEnable replaces it with the shared
        /// static value.
        /// </summary>
        public void SetVolumn(float v)
        {
            mAudioSource.volume = v;
        }

        /// <summary>
        /// 重复播放当前音频,最后一次有回调
        /// </summary>
        public void PlayAgain(Action callback = null)
        {
            // Play restarts the clip from its start. A wait starts only when a callback is given,
            // so looping calls can pass null and give a callback only on the last repeat.
            if (mAudioSource.clip != null && mAudioSource.clip.name != null)
            {
                mAudioSource.Play();
                if (callback != null)
                {
                    StartCoroutine(WaitForAudioFinish(mAudioSource.clip.name, callback));
                }
            }
        }

        /// <summary>
        /// Called every frame while a clip is playing, with the fraction of the clip played so far.
        /// </summary>
        public Action<float> ProgressCallback;

        float playProgress = 0;

        private void Update()
        {
            if (mAudioSource != null && mAudioSource.clip != null && mAudioSource.isPlaying)
            {
                // For example, 3 seconds into a 12-second clip gives 3 / 12 = 0.25. Nothing is
                // reported while paused or stopped, so playProgress keeps its last value.
                playProgress = mAudioSource.time / mAudioSource.clip.length;

                ProgressCallback?.Invoke(playProgress);
            }
        }
    }
}
