/*
 * Help screen: after base initialisation it finds the BackBtn object through the attached
 * GameObjectRef and closes itself via GuiManager when that button is clicked.
 */
using Fensabex.Infrastructure;

namespace Fensabex.Application.Modules.Help
{
    public class HelpGui : BaseGui
    {
        // 初始化
        public override void Init()
        {
            base.Init();

            var components = GetComponent<GameObjectRef>();
            
            // 返回主页
            EventTriggerListener.Get(components["BackBtn"]).OnClick += 
                obj => { GuiManager.Instance.Close(this); };
        }
    }
}
