/*
 * Single process-wide flag, true by default, that records whether the camera should be opened.
 */
namespace Fensabex.Infrastructure
{
    public class PhoneAccess
    {
        private PhoneAccess()
        {
        }

        public static PhoneAccess Instance { get; } = new PhoneAccess();

        /// <summary>
        /// 是否打开相机
        /// </summary>
        public bool HasCameraAccess { get; set; } = true;
    }
}
