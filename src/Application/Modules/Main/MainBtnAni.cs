/*
 * Turns a button's Animator on and off: Play enables it, AniCallback disables it, and IsPlaying
 * reports the enabled state. The Animator comes from the same object in Awake.
 */
using UnityEngine;

namespace Fensabex.Application.Modules.Main
{
    public class MainBtnAni : MonoBehaviour
    {
        private Animator _shakeAnimator;

        public bool IsPlaying => _shakeAnimator.enabled;

        private void Awake()
        {
            _shakeAnimator = GetComponent<Animator>();
        }

        private void AniCallback()
        {
            _shakeAnimator.enabled = false;
        }

        public void Play()
        {
            _shakeAnimator.enabled = true;
        }
    }
}
