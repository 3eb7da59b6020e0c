/*
 * Wraps the ShareSDK component to share content, authorize a login and fetch user info on a chosen
 * platform, and turns its asynchronous results into public Action callbacks. Instance finds or
 * creates a GameObject named ShareService and attaches this component. Awake then attaches or
 * reuses a ShareSDK on the same object and routes its three result handlers here. Callers build a
 * ShareContent with a Set* helper, subscribe to the matching success, fail or cancel actions, and
 * call SetShare, SetAuthorize or SetGetUserInfo.
 */
using System;
using uFrame.Kernel;
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections;

namespace TaldeTec
{
    /// <summary>
    /// 分享服务
    /// </summary>
    public class ShareService : SystemServiceMonoBehavior
    {

        private const string MonoSingleName = "ShareService";
        private static GameObject monoSingle;
        private static ShareService instance;
        /// <summary>
        /// This is static, so it refers to the ShareSDK of whichever instance last ran Awake; the
        /// request methods need it set.
        /// </summary>
        private static ShareSDK ssdk;
        /// <summary>
        /// The share actions take no arguments; the login and info actions receive a string built
        /// from the SDK result.
        /// </summary>
        public Action ShareSuccess;
        public Action ShareFail;
        public Action ShareCancel;
        public Action<string> LoginSuccess;
        public Action<string> LoginFail;
        public Action<string> LoginCancel;
        public Action<string> InfoSuccess;
        public Action<string> InfoFail;
        public Action<string> InfoCancel;


        /// <summary>
        /// Callers set this through PlatformType, and each successful authorization replaces it
        /// with that platform.
        /// </summary>
        private PlatformType platformType;
        public override void Setup()
        {
            base.Setup();
        }

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public static bool HasInstance
        {
            get
            {
                // instance is assigned only inside the Instance getter, so this stays false until
                // that getter has run.
                return instance != null;
            }
        }


        /// <summary>
        /// 提前初始化
        /// </summary>
        public static ShareService InitInstance()
        {
            // Returns the current instance without creating one, so the result can be null.
            return instance;
        }

        /// <summary>
        /// 分享平台类型
        /// </summary>
        public PlatformType PlatformType
        {
            set { platformType = value; }
            get { return platformType; }
        }

        public static ShareService Instance
        {
            get
            {
                if (monoSingle == null)
                {
                    // An object already in the scene named ShareService is reused before a new one
                    // is created.
                    monoSingle = GameObject.Find(MonoSingleName);
                    if (monoSingle == null)
                    {
                        monoSingle = new GameObject();
                        monoSingle.name = MonoSingleName;
                    }
                }
                if (instance == null)
                {
                    // Reusing a component already on that object keeps a second ShareService from
                    // being added.
                    instance = monoSingle.GetComponent<ShareService>();
                    if (instance == null)
                    {
                        instance = monoSingle.AddComponent<ShareService>();
                    }
                }
                return instance;
            }
        }

        void Awake()
        {
            ssdk = (ShareSDK)gameObject.GetComponent(typeof(ShareSDK));
            if (ssdk == null) {
                ssdk = (ShareSDK) gameObject.AddComponent (typeof(ShareSDK));
            }
            InitHandler();
        }
        public void InitHandler()
        {
            // Without the SDK component nothing is wired, and no result actions will fire.
            if (ssdk == null)
            {
                return;
            }
            ssdk.shareHandler = ShareResultHandler;
            ssdk.authHandler = AuthResultHandler;
            ssdk.showUserHandler = GetUserInfoResultHandler;
        }

        //设置分享内容（文字分享）
        public ShareContent SetText(string text)
        {
            // Each helper returns a new ShareContent that holds only the one value it sets, along
            // with its content type.
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Text);
            content.SetText(text);
            return content;
        }

        public ShareContent SetTitle(string text)
        {
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Text);
            content.SetTitle(text);
            return content;
        }
        public ShareContent SetTitleurl(string text)
        {
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Text);
            content.SetTitleUrl(text);
            return content;
        }

        //设置分享内容（图片分享）
        public ShareContent SetImageUrl(string text)
        {
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Image);
            content.SetImageUrl(text);
            return content;
        }

        public ShareContent SetUrl(string text)
        {
            ShareContent content = new ShareContent();
            // The share type here is given as the number 4 instead of a named ContentType.
            content.SetShareType(4);
            content.SetUrl(text);
            return content;
        }

        public ShareContent SetImagePath(string text)
        {
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Image);
            content.SetImagePath(text);
            return content;
        }

        //分享
        public  void SetShare (PlatformType type, ShareContent content)
        {
            // The result arrives later through ShareResultHandler, not as a return value.
            ssdk.ShareContent(type, content);
        }

        //授权登录
        public  void SetAuthorize (PlatformType platformType)
        {
            // This is answered through AuthResultHandler, and SetGetUserInfo below is answered
            // through GetUserInfoResultHandler.
            ssdk.Authorize(platformType);
        }

        //获取信息
        public  void SetGetUserInfo(PlatformType platformType)
        {
            ssdk.GetUserInfo(platformType);
        }

        void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                print("share result :");
                // MiniJSON turns the result Hashtable into JSON text. Here it is only printed,
                // since the share actions take no arguments.
                print(MiniJSON.jsonEncode(result));
                ShareSuccess?.Invoke();
            }
            else if (state == ResponseState.Fail)
            {
                // On failure the result is read for stack and msg entries, which are logged.
                print("fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"]);
                ShareFail?.Invoke();
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
                ShareCancel?.Invoke();
            }
        }

        void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                platformType = type;
                print("authorize success !");
                print(MiniJSON.jsonEncode(result));
                // A successful login passes only the token entry as text, while failure and cancel
                // pass the whole result as JSON.
                LoginSuccess?.Invoke(result["token"].ToString());
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"]);
                LoginFail?.Invoke(MiniJSON.jsonEncode(result));
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
                LoginCancel?.Invoke(MiniJSON.jsonEncode(result));
            }
        }
        void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                print("get user info result :");
                print(MiniJSON.jsonEncode(result));
                // Success, failure and cancel all pass the full result as JSON.
                InfoSuccess?.Invoke(MiniJSON.jsonEncode(result));
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"]);
                InfoFail?.Invoke(MiniJSON.jsonEncode(result));
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
                InfoCancel?.Invoke(MiniJSON.jsonEncode(result));
            }
        }

        private void Update()
        {
        }
    }
}
