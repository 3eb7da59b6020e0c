/*
 * Shows a device camera feed in a RawImage. Init creates a WebCamTexture, switches it to the first
 * front-facing device if there is one, and assigns it to the image. Play, Pause and Stop then
 * drive that texture, and OnDestroy destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class WebCamera : MonoBehaviour
    {
        [SerializeField]
        private RawImage _rawImageTexture;
        private WebCamTexture _webcamTexture;

        public void Init()
        {
            _webcamTexture = new WebCamTexture();
            for (int i = 0; i < WebCamTexture.devices.Length; i++)
            {
                if (WebCamTexture.devices[i].isFrontFacing)
                {
                    _webcamTexture.deviceName = WebCamTexture.devices[i].name;
                    break;
                }
            }
            _rawImageTexture.texture = _webcamTexture;
        }

        private void OnDestroy()
        {
            Destroy(_webcamTexture);
        }

        public void ResetRawImageSizeAndAngle(Vector2 size, float angle)
        {
            RectTransform rawImageRect = _rawImageTexture.GetComponent<RectTransform>();
            rawImageRect.sizeDelta = size;
            rawImageRect.eulerAngles = Vector3.forward * angle;
        }

        /// <summary>
        /// The null-conditional calls do nothing until Init has created the texture.
        /// </summary>
        public void Play() => _webcamTexture?.Play();
        public void Pause() => _webcamTexture?.Pause();
        public void Stop() => _webcamTexture?.Stop();
    }
}
