/*
 * Holds a UI camera and a scan camera for the scene and publishes the most recently initialized
 * holder as Instance. SetScan shows or hides the scan camera's object.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class CameraHelper : MonoBehaviour
    {
        public static CameraHelper Instance { get; private set; }

        public Camera UiCamera;
        public Camera ScanCamera;

        private void Awake()
        {
            Init();
        }
        //  初始化
        public void Init()
        {
            Instance = this;
        }

        public void SetScan(bool isAction)
        {
            ScanCamera.gameObject.SetActive(isAction);
        }
    }
}
