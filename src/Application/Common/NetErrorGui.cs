/*
 * Network error panel: Awake wires the Retry button to hide the panel and run the action given by
 * SetAction, and the Cancle button to quit the application. ShowThis activates the panel half a
 * second after it is called.
 */
using System;
using Fensabex.Infrastructure;
using UnityEngine;

namespace Fensabex.Application.Common
{
    public class NetErrorGui: MonoBehaviour
    {
        private Action _restryAction;

        private void Awake()
        {
            var go = GetComponent<GameObjectRef>();
            
            EventTriggerListener.Get(go["Retry"]).OnClick += Retry_OnClick;
            EventTriggerListener.Get(go["Cancle"]).OnClick += Cancle_OnClick;
        }

        public void SetAction(Action action)
        {
            _restryAction = action;
        }

        private void Retry_OnClick(GameObject obj)
        {
            // Hidden first, so a retry that fails again can show the panel anew.
            gameObject.SetActive(false);
            
            _restryAction?.Invoke();
        }
        
        private void Cancle_OnClick(GameObject obj)
        {
            UnityEngine.Application.Quit();
        }
        
        public void ShowThis()
        {
            Invoke(nameof(SetTrue), 0.5f);
        }

        private void SetTrue()
        {
            gameObject.SetActive(true);
        }
    }
}
