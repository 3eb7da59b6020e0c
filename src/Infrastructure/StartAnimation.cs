/*
 * On Start, cross-fades the Animator on myAnimator into the state named string1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class StartAnimation : MonoBehaviour
    {
        public GameObject myAnimator;
        public string string1;
        public float goustringTime = 0.5f;
        void Start()
        {

            // Animator.CrossFade reads the duration as a fraction of the state's length, not as
            // seconds.
            myAnimator.GetComponent<Animator>().CrossFade(string1, goustringTime);

        }
    }

}
