/*
 * Playback states, screen show animation styles and UI layers, each numbered explicitly and
 * consecutively from 0.
 */
namespace Fensabex.Infrastructure
{
    public enum PlayerState
    {
        None = 0,
        Playing = 1,
        Pause = 2,
        PlayEnd = 3,
    }

    public enum ShowStyle
    {
        NoEffect = 0,
        PopMiddle = 1,
        MoveUp = 2,
        MoveDown = 3,
        MoveLeft = 4,
        MoveRight = 5,
        MoveUp_EASE_OUT = 6,
        MoveDown_EASE_OUT = 7,
        MoveLeft_EASE_OUT = 8,
        MoveRight_EASE_OUT = 9,
        Random = 10,
    }

    public enum UILayer
    {
        /// <summary>
        /// BasicUI is 0, so it is the default of an unset UILayer.
        /// </summary>
        BasicUI = 0,
        OverlayUI = 1,
    }
}
