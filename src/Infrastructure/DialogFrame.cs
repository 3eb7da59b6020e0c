/*
 * Resizes a dialog's background image to fit its text. SetContent sets the text, then starts a
 * coroutine that sets the background height to the text's preferred height plus a fixed offset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class DialogFrame : MonoBehaviour
    {
        [SerializeField] private readonly float _bgOffest = 100f;

        private Image _bg;

        [SerializeField] private Text _content;

        private void Awake()
        {
            _bg = transform.GetComponent<Image>();
        }

        public void SetContent(string content)
        {
            _content.text = content;
            StartCoroutine(ResetBgSize());
        }

        private IEnumerator ResetBgSize()
        {
            // Waiting until the end of the frame lets layout update preferredHeight for the new
            // text before it is read.
            yield return new WaitForEndOfFrame();
            var size = _bg.rectTransform.sizeDelta;
            size.y = _content.preferredHeight + _bgOffest;
            _bg.rectTransform.sizeDelta = size;
        }
    }
}
