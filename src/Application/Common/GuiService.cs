/*
 * Hides every loaded screen except those derived from BaseArScanGui when an EnterArScanMode event
 * arrives, and shows the same set again on ExitArScanMode. The AR scan screens themselves are left
 * as they are in both cases.
 */
using Fensabex.Application;
using Fensabex.Infrastructure;
using UniRx;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
	public class GuiService : SystemService
	{
		public override void Setup()
		{
			base.Setup();
			
			OnEvent<EnterArScanMode>().Subscribe(OnEnterArScanMode);
			OnEvent<ExitArScanMode>().Subscribe(OnExitArScanMode);
		}

		private void OnEnterArScanMode(EnterArScanMode evt)
		{
			// With no GuiManager instance the event is ignored and nothing is hidden.
			if (GuiManager.Instance == null)
			{
				return;
			}
			
			var guis = GuiManager.Instance.GetAllLoadedGui();

			foreach (var gui in guis)
			{
				if (!(gui is BaseArScanGui))
				{
					gui.Hide();
				}
			}
		}

		private void OnExitArScanMode(ExitArScanMode evt)
		{
			if (GuiManager.Instance == null)
			{
				return;
			}
			
			var guis = GuiManager.Instance.GetAllLoadedGui();

			foreach (var gui in guis)
			{
				// Shows again the screens that entering hid; one that was closed before stays
				// closed.
				if (!(gui is BaseArScanGui))
				{
					gui.Show();
				}
			}
		}
	}
}
