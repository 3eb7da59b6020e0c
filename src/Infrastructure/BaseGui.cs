/*
 * Provides a base for UI panels that open and close with a short DOTween transition. Open and
 * Close run the matching start hook and pick a style, a random one when ShowStyle is Random.
 * TweenStart sends that style to an instant, scale or slide effect, and each of these reaches
 * TweenEnd, which sets IsOpened, deactivates a closed panel and runs the end hook. Hide and Show
 * toggle the object directly, outside this flow.
 */
using DG.Tweening;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Infrastructure
{
    public class BackLoadedGui
    {
        public BaseGui basegui;
        public bool isOpen;

        public BackLoadedGui(BaseGui basegui, bool isOpen)
        {
            this.basegui = basegui;
            this.isOpen = isOpen;
        }
    }

    /// <summary>
    /// IsOpened turns true only when the show transition finishes and false only when the hide
    /// transition finishes, so during a transition it still reports the previous state.
    /// </summary>
    public abstract class BaseGui : uFrameComponent, ICleanup
    {
        protected RectTransform _rectTransform;

        /// <summary>
        /// Filled by SetArgsStart and never cleared here, so a panel keeps its last arguments
        /// across opens.
        /// </summary>
        public object[] args { get; private set; }

        public UILayer BelongLayer;

        public bool IsOpened { get; protected set; }
        public bool IsInited { get; protected set; }
        public bool IsHide { get;  protected set; }
        public bool IsReleaseWhenLogout { get;  protected set; }

        public bool active { get;  private set; }
        
        public ShowStyle ShowStyle;

        public virtual void Cleanup()
        {
            IsInited = false;
        }

        /// <summary>
        /// Every Init sets IsReleaseWhenLogout to true, while Cleanup clears only IsInited and
        /// leaves the cached RectTransform in place.
        /// </summary>
        public virtual void Init()
        {
            IsInited = true;
            IsReleaseWhenLogout = true;
            _rectTransform = GetComponent<RectTransform>();
        }

        public void SetArgsStart(object[] args)
        {
            this.args = args;
        }

        public virtual void SetArgs()
        {
        }

        public virtual void OnAppearStart()
        {
        }

        public virtual void OnAppearEnd()
        {
        }

        public virtual void OnDisappearStart()
        {
        }

        public virtual void OnDisappearEnd()
        {
        }

        public virtual void Open()
        {
            OnAppearStart();
            // Being the last sibling makes the panel draw above its siblings under the same parent
            // before it becomes visible.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);

            // Random is resolved separately on each call, so Open and Close may use different
            // styles.
            if (ShowStyle == ShowStyle.Random)
            {
                TweenStart(gameObject, RandomStyle(), true);
            }
            else
            {
                TweenStart(gameObject, ShowStyle, true);
            }
        }

        public virtual void Close()
        {
            // The object stays active during the closing transition, and TweenEnd deactivates it
            // afterwards.
            OnDisappearStart();
            if (ShowStyle == ShowStyle.Random)
            {
                TweenStart(gameObject, RandomStyle(), false);
            }
            else
            {
                TweenStart(gameObject, ShowStyle, false);
            }
        }

        private void TweenStart(GameObject go, ShowStyle showStyle, bool isShow)
        {
            switch (showStyle)
            {
                case ShowStyle.NoEffect:
                    NoEffShow(isShow);
                    break;
                case ShowStyle.PopMiddle:
                    PopMidShow(go, isShow);
                    break;
                case ShowStyle.MoveUp:
                case ShowStyle.MoveDown:
                case ShowStyle.MoveLeft:
                case ShowStyle.MoveRight:
                case ShowStyle.MoveUp_EASE_OUT:
                case ShowStyle.MoveDown_EASE_OUT:
                case ShowStyle.MoveLeft_EASE_OUT:
                case ShowStyle.MoveRight_EASE_OUT:
                    MoveShow(go, showStyle, isShow);
                    break;
            }
        }

        /// <summary>
        /// With no effect the end step runs at once, so Open or Close finishes within the same
        /// call.
        /// </summary>
        private void NoEffShow(bool isShow)
        {
            TweenEnd(isShow);
        }

        private void PopMidShow(GameObject go, bool isShow)
        {
            // The scale is set first so the tween always starts from zero when opening and from
            // one when closing, whatever an earlier tween left; OutBack overshoots past 1 before
            // settling.
            if (isShow)
            {
                go.transform.localScale = Vector3.zero;
                go.transform.DOScale(1, 0.45f).SetEase(Ease.OutBack).onComplete = () => { TweenEnd(isShow); };
            }
            else
            {
                go.transform.localScale = Vector3.one;
                go.transform.DOScale(0, 0.35f).SetEase(Ease.InBack).onComplete = () => { TweenEnd(isShow); };
            }
        }

        /// <summary>
        /// Offsets are the full screen width or height in pixels applied to localPosition; with
        /// Screen.height 1920, MoveUp opens from (0, 1920, 0) to the origin in 0.35 s and closes
        /// back there in 0.2 s.
        /// </summary>
        private void MoveShow(GameObject go, ShowStyle stype, bool isShow)
        {
            Vector3 pos = Vector3.zero;
            // The _EASE_OUT variants differ only by adding OutBack on show and InBack on hide.
            bool isEase = false;
            switch (stype)
            {
                case ShowStyle.MoveUp:
                    pos = new Vector3(0, Screen.height, 0);
                    break;
                case ShowStyle.MoveUp_EASE_OUT:
                    isEase = true;
                    pos = new Vector3(0, Screen.height, 0);
                    break;
                case ShowStyle.MoveDown:
                    pos = new Vector3(0, -Screen.height, 0);
                    break;
                case ShowStyle.MoveDown_EASE_OUT:
                    isEase = true;
                    pos = new Vector3(0, -Screen.height, 0);
                    break;
                case ShowStyle.MoveLeft:
                    pos = new Vector3(-Screen.width, 0, 0);
                    break;
                case ShowStyle.MoveLeft_EASE_OUT:
                    isEase = true;
                    pos = new Vector3(-Screen.width, 0, 0);
                    break;
                case ShowStyle.MoveRight:
                    pos = new Vector3(Screen.width, 0, 0);
                    break;
                case ShowStyle.MoveRight_EASE_OUT:
                    isEase = true;
                    pos = new Vector3(Screen.width, 0, 0);
                    break;
            }

            if (isShow)
            {
                go.transform.localPosition = pos;
                if (isEase)
                {
                    go.transform.DOLocalMove(Vector2.zero, 0.35f).SetEase(Ease.OutBack).onComplete = () => { TweenEnd(isShow); };
                }
                else
                {
                    go.transform.DOLocalMove(Vector2.zero, 0.35f).onComplete = () => { TweenEnd(isShow); };
                }
            }
            else
            {
                // Closing always starts from the origin, so a panel moved elsewhere snaps back
                // before sliding out.
                go.transform.localPosition = Vector2.zero;
                if (isEase)
                {
                    go.transform.DOLocalMove(pos, 0.2f).SetEase(Ease.InBack).onComplete = () => { TweenEnd(isShow); };
                }
                else
                {
                    go.transform.DOLocalMove(pos, 0.2f).onComplete = () => { TweenEnd(isShow); };
                }
            }
        }

        void TweenEnd(bool isShow)
        {
            if (isShow)
            {
                IsOpened = true;
                OnAppearEnd();
            }
            else
            {
                gameObject.SetActive(false);
                IsOpened = false;
                OnDisappearEnd();
            }
        }


        /// <summary>
        /// IsHide is set only when the panel was active, and Show clears it, so Show brings back
        /// only a panel that Hide put away.
        /// </summary>
        public virtual void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                IsHide = true;
            }
        }

        /// <summary>
        /// Neither Hide nor Show runs the appear or disappear hooks or changes IsOpened, so a
        /// hidden panel still counts as opened.
        /// </summary>
        public virtual void Show()
        {
            if (IsHide)
            {
                gameObject.SetActive(true);
                IsHide = false;
            }
        }

        public virtual void Refresh()
        {
        }
        
        /// <summary>
        /// Enum.GetValues lists values in order of their underlying numbers, and Next(1, Length -
        /// 1) returns indices 1 through Length - 2, so the first and last listed styles are never
        /// picked; with 11 values the index is 1 to 9.
        /// </summary>
        ShowStyle RandomStyle()
        {
            ShowStyle[] values = System.Enum.GetValues(typeof(ShowStyle)) as ShowStyle[];
            System.Random random = new System.Random();
            return values[random.Next(1, values.Length - 1)];
        }
    }
}
