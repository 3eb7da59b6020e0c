/*
 * Declares a shared set of void callback signatures, nested in one class, that other code uses to
 * pass results back; the screen capture service, for instance, reports its saved file path and
 * captured texture through NotifierStrTexture2D. Each name lists its parameter types in order.
 */
using UnityEngine;


namespace FensaBex.Common
{    
    public class Delegates
    {
        public delegate void Notifier();
        public delegate void NotifierObject(System.Object v);
        /// <summary>
        /// Because of params, callers may pass any number of values, including none, and they
        /// arrive as one object array.
        /// </summary>
        public delegate void NotifierParamsObject(params System.Object[] args);
        public delegate void NotifierBool(bool v);
        public delegate void NotifierBoolBool(bool v1, bool v2);
        public delegate void NotifierInt(int v);
        public delegate void NotifierIntInt(int v1, int v2);
        public delegate void NotifierFloat(float v);
        public delegate void NotifierFloatFloat(float v1, float v2);
        public delegate void NotifierString(string v);
		public delegate void NotifierBytes(byte[] bytes);
        public delegate void NotifierV3(Vector3 v3);
        public delegate void NotifierV2(Vector2 v2);
        public delegate void NotifierGoInt(GameObject obj, int v);
        public delegate void NotifierGoBool(GameObject obj, bool v2);
        public delegate void NotifierGoIntBool(GameObject obj, int v1, bool v2);
        public delegate void NotifierShort(short v);
        public delegate void NotifierStrStr(string v1, string v2);
        public delegate void NotifierStrTexture2D(string v1, Texture2D t2d);
        public delegate void NotifierStrVT3(string v1, Vector3 v2);
        public delegate void NotifierTexture2D(Texture2D t2d);
    }
}
