/*
 * Drives a child camera from the device gyroscope and can add a front webcam feed shown on a
 * canvas rendered by that camera. Init must run first: it takes Main from the first child, tilts
 * the rig, enables the gyro, and deactivates the object so that LateUpdate stays idle until Play.
 * Play and Stop switch both objects on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class GyroCamera : MonoBehaviour
    {
        public enum GyroCameraType
        {
            Default,
            Front
        }

        [SerializeField]
        private Canvas _frontCameraCanvas = null;
        [SerializeField]
        private GameObject _frontCameraPRefab = null;
        WebCamera _frontCamera = null;
        public Camera Main { get; private set; }

        /// <summary>
        /// This quaternion is a 180° turn about the z axis. It is multiplied onto the gyro
        /// attitude.
        /// </summary>
        private readonly Quaternion _quaMult = new Quaternion(0, 0, 1, 0);
        private const float CameraMoveSmooth = 0.4f;


        public void Init(GyroCameraType type)
        {
            Main = transform.GetChild(0).gameObject.GetComponent<Camera>();
            transform.localEulerAngles = new Vector3(90f, 90f, 0);
            Input.gyro.enabled = true;
            switch (type)
            {
                case GyroCameraType.Front:
                    _frontCameraCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                    _frontCameraCanvas.worldCamera = Main;
                    _frontCamera = GameObject.Instantiate(_frontCameraPRefab).GetComponent<WebCamera>();
                    _frontCamera.transform.SetParent(transform.parent, false);
                    _frontCamera.Init();
                    var rotate = 0f;
                    rotate = 90f;
                    // Width and height are passed swapped along with a 90° rotation, so the feed
                    // fills the screen when turned.
                    _frontCamera.ResetRawImageSizeAndAngle(new Vector2(Screen.height, Screen.width), rotate);
                    break;
            }
            this.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Input.gyro.enabled = false;
            if (_frontCamera != null)
            {
                Destroy(_frontCamera.gameObject);
            }
        }

        private void LateUpdate()
        {
            // Each frame covers 40% of the remaining angle, so how fast the camera settles depends
            // on frame rate.
            Main.transform.localRotation = Quaternion.Slerp(Main.transform.localRotation, Input.gyro.attitude * _quaMult, CameraMoveSmooth);

        }

        public void Play()
        {
            // Play and Stop use _frontCamera, which only the Front branch of Init creates.
            _frontCamera.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            _frontCamera.Play();
        }

        public void Stop()
        {
            _frontCamera.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            _frontCamera.Stop();
        }
    }
}
