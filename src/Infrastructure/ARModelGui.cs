/*
 * Panels built on BaseArScanGui announce AR scan mode on the uFrame event bus: Open publishes
 * EnterArScanMode and Close publishes ExitArScanMode right after the base transition starts, not
 * when it ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using uFrame.Kernel;
using UnityEngine.UI;
using UniRx;

namespace Fensabex.Infrastructure
{
    public class EnterArScanMode
    {
    }

    public class ExitArScanMode
    {
    }

    public abstract class BaseArScanGui : BaseGui
    {
        public override void Open()
        {
            base.Open();
            this.Publish<EnterArScanMode>(new EnterArScanMode());
        }

        public override void Close()
        {
            base.Close();
            this.Publish<ExitArScanMode>(new ExitArScanMode());
        }
    }
}
