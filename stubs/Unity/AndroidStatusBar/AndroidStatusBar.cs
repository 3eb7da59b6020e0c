// Stand-in (plain) for the AndroidStatusBar plug-in, which can't be had here: the phone's status
// bar is a device; it keeps its state only.
public class AndroidStatusBar
{
    public enum States
    {
        Unknown = 0,
        Visible = 1,
        VisibleOverContent = 2,
        TranslucentOverContent = 3,
        Hidden = 4,
    }

    public static bool dimmed { get; set; }

    public static States statusBarState { get; set; }
}
