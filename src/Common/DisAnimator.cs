using UnityEngine;

namespace FensaBex.Common
{
    /// <summary>
    /// Turns off the model's animators, so the pose set by touch and by the screen's buttons
    /// holds.
    /// </summary>
    public class DisAnimator : MonoBehaviour
    {
        private void Start()
        {
            foreach (var animator in GetComponentsInChildren<Animator>(true))
            {
                animator.enabled = false;
            }
        }
    }
}
