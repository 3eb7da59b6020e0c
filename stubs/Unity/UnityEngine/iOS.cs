// Stand-in (plain) for Unity's engine, which can't run here: the namespace UnityEngine.iOS, which
// the app imports but whose members it does not call (the phone is an Android one).
namespace UnityEngine.iOS
{
    internal static class Device
    {
    }
}
