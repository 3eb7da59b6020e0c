/*
 * About-us page with three buttons. Back closes the page through GuiManager, while Phone and Web
 * use Application.OpenURL to start a call with a tel: URL or to open a web page.
 */
using Fensabex.Infrastructure;
using UnityEngine;

namespace Fensabex.Application.Modules.AboutUs
{
    public class AboutUsGui : BaseGui
    {
        public override void Init()
        {
            base.Init();

            GameObjectRef gameObjectRef = GetComponent<GameObjectRef>();

            EventTriggerListener.Get(gameObjectRef["BackBtn"]).OnClick += (GameObject o) => GuiManager.Instance.Close(this);
            EventTriggerListener.Get(gameObjectRef["Phone"]).OnClick += (GameObject o) =>
            {
                UnityEngine.Application.OpenURL("tel:01000000000");
            };
            EventTriggerListener.Get(gameObjectRef["Web"]).OnClick += (GameObject o) =>
            {
                UnityEngine.Application.OpenURL("http://www.studio.example");
            };
        }
    }
}
