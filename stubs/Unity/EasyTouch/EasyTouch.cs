// Stand-in (plain) for EasyTouch, which can't be had here: no gestures are recognised by it here
// (the stand-in player delivers touches through Input), so its events are never raised.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
    }

    public class Finger
    {
        public Vector2 position;
    }

    public class EasyTouch
    {
        public delegate void PinchHandler(Gesture gesture);

        public delegate void PinchEndHandler(Gesture gesture);

        public delegate void TwistEndHandler(Gesture gesture);

        public static event PinchHandler On_Pinch;

        public static event PinchEndHandler On_PinchEnd;

        public static event TwistEndHandler On_TwistEnd;

        public static EasyTouch instance { get; } = new EasyTouch();

        /// <summary>
        /// No finger is tracked by EasyTouch here.
        /// </summary>
        public Finger GetFinger(int fingerId) => null;

        public GameObject GetFirstUIElement(Vector2 position) => null;
    }
}
