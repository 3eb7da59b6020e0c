/*
 * Shows start guide pages 0 to 2 of FrameArr, which the user moves through by horizontal swipes,
 * while a progress bar marker slides to match the page. OnGUI turns a mouse press and release into
 * a swipe and calls Left or Right. _isTouch blocks further swipes until the page tweens finish.
 * Either button closes the guide, opens the main screen and saves a PlayerPrefs flag.
 */
using DG.Tweening;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using UnityEngine;

namespace Fensabex
{
    public class StartGuideGui : BaseGui
    {
        /// <summary>当前进度</summary>
        private int _index;
        /// <summary>进度条都是数组</summary>
        public GameObject[] FrameArr;
        private GameObject _currentBar;
        private Vector3 _startPos;
        /// <summary>动画没结束的时候不执行</summary>
        bool _isTouch = false;
        private Vector2 touchFirst = Vector2.zero, touchSecond = Vector2.zero;

        private GameObject _nextBtn;
        public override void Init()
        {
            base.Init();
            var gameObjectRef = GetComponent<GameObjectRef>();
            _currentBar = gameObjectRef["CurrentBar"];
            _nextBtn = gameObjectRef["NextBtn"];

            EventTriggerListener.Get(_nextBtn).OnClick += NextBtn_Click;
            EventTriggerListener.Get(gameObjectRef["StartBtn"]).OnClick += NextBtn_Click;
            // The world position of frame 0 is captured once here, so each Open can put the first
            // page back where it started.
            _startPos = FrameArr[0].transform.position;
        }

        private void NextBtn_Click(GameObject obj)
        {
            GuiManager.Instance.Close(this);
            GuiManager.Instance.Open<MainGui>();
            PlayerPrefs.SetInt("IsStartGuide", 1);
        }

        public override void Open()
        {
            base.Open();
            _index = 0;
            _isTouch = true;
            StartFrame();
        }

        private void StartFrame() {
            FrameArr[0].transform.position = _startPos;
            FrameArr[0].SetActive(true);
        }

        /// <summary>
        /// 开启按蓝事件
        /// </summary>
        private void OnGUI()
        {
            if (!_isTouch)
            {
                return;
            }
            if (Event.current.type == EventType.MouseDown)//鼠标按下，记下位置(起始位置)
            {
                touchFirst = Event.current.mousePosition;
            }
            if (Event.current.type == EventType.MouseUp)//鼠标放开记录位置(终点位置)
            {
                touchSecond = Event.current.mousePosition;
                // A release counts as a swipe only if it moved more than 70 pixels horizontally
                // and less than 120 vertically. For example, a drag from (300,200) to (200,250)
                // moves 100 and 50, so it pages left.
                if (Mathf.Abs(touchSecond.x - touchFirst.x) > 70 && Mathf.Abs(touchSecond.y - touchFirst.y) < 120)
                {
                    _isTouch = false;
                    if (touchSecond.x < touchFirst.x)
                    {
                        print("左");
                        Left();
                    }
                    if (touchSecond.x > touchFirst.x)
                    {
                        print("右");
                        Right();
                    }
                }
                else
                {
                    // A short or mostly vertical drag leaves input enabled and moves the start
                    // point to the release point.
                    touchFirst = touchSecond;
                }
            }
        }

        /// <summary>
        /// 向左
        /// </summary>
        private void Left() {
            // Left advances one page. The highest index it reaches is 2, and at that edge it only
            // re-enables input.
            int temp = _index + 1;
            if (temp <= 2)
            {
                _nextBtn.SetActive(temp != 2);
                // The bar marker goes to temp*50-50, so page 1 puts it at 0 and page 2 at 50. The
                // next button is hidden when page 2 comes in.
                int x = temp * 50 - 50;
                // The incoming page is snapped to x 1100, then slides to 0 while the current page
                // slides to -1100, both over 0.5 seconds. _index changes, and swipes are allowed
                // again, only when the bar tween finishes.
                FrameArr[temp].transform.DOLocalMoveX(1100, 0);
                FrameArr[temp].SetActive(true);
                FrameArr[_index].transform.DOLocalMoveX(-1100, 0.5f).OnComplete(() => {
                    FrameArr[_index].SetActive(false);
                });
                FrameArr[temp].transform.DOLocalMoveX(0, 0.5f);

                _currentBar.transform.DOLocalMoveX(x, 0.5f).OnComplete(() =>
                {
                    _index++;
                    _isTouch = true;
                });
            }
            else
            {
                _isTouch = true;
            }
        }

        /// <summary>
        /// 向右
        /// </summary>
        private void Right()
        {
            int temp = _index - 1;
            if (temp >= 0)
            {
                // temp is at most 1 here, so going back always shows the next button again.
                _nextBtn.SetActive(temp != 2);
                int x = temp * 50 - 50;
                // This mirrors Left: the earlier page enters from x -1100 and the current one
                // leaves to 1100. Going back to page 0 puts the bar at -50.
                FrameArr[temp].transform.DOLocalMoveX(-1100, 0);
                FrameArr[temp].SetActive(true);
                FrameArr[_index].transform.DOLocalMoveX(1100, 0.5f).OnComplete(() => {
                    FrameArr[_index].SetActive(false);
                });
                FrameArr[temp].transform.DOLocalMoveX(0, 0.5f);
                _currentBar.transform.DOLocalMoveX(x, 0.5f).OnComplete(() =>
                {
                    _index--;
                    _isTouch = true;
                });
            }
            else
            {
                _isTouch = true;
            }
        }
    }
}
