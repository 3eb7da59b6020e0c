/*
 * Scales its object uniformly with a two-finger pinch, comparing the distance between the first
 * two touches with the distance stored on the previous frame.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class ScaleGesture : MonoBehaviour
    {
        [SerializeField] private readonly float _maxSize = 5;
        [SerializeField] private readonly float _minSize = 0.5f;

        private Touch _oldTouch1; 
        private Touch _oldTouch2;  

        [HideInInspector] public bool Unable = false;

        private void Update()
        {
            // The gesture runs only while Unable is true and two or more fingers are down.
            if (Input.touchCount < 2 || !Unable) return;

            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            if (touch2.phase == TouchPhase.Began)
            {
                _oldTouch2 = touch2;
                _oldTouch1 = touch1;
                return;
            }

            float oldDistance = Vector2.Distance(_oldTouch1.position, _oldTouch2.position);
            float newDistance = Vector2.Distance(touch1.position, touch2.position);

            // Every 100 pixels of change moves the scale by 1: fingers going from 300 to 400
            // pixels apart take a scale of 1 to 2, kept within 0.5 to 5.
            float offset = (newDistance - oldDistance) / 100;

            float scale = transform.localScale.x + offset;
            scale = Mathf.Clamp(scale, _minSize, _maxSize);
            transform.localScale = scale * Vector3.one;

            _oldTouch1 = touch1;
            _oldTouch2 = touch2;
        }
    }
}
