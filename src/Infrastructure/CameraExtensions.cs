/*
 * Extends Camera with a raycast from the camera through the current mouse position, returning the
 * first collider hit, or null if nothing is hit.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public static class CameraExtensions
    {
        public static Collider GetMouseRayHitTarget(this Camera cam)
        {
            Vector3 mousePos = Input.mousePosition;
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(mousePos), out hit))
            {
                return hit.collider;
            }
            return null;
        }
    }
}
