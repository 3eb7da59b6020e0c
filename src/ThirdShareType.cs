/// <summary>
/// Share kinds numbered from 1, so the default value 0 names no member.
/// </summary>
public enum ThirdShareType
{
    ScreenShot = 1,
    Webpage = 2,
}
