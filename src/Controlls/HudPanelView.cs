// The HUD window: every HUD panel is attached under it.
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;

namespace Controlls
{
	public class HudPanelView : AbstractWindowPrefab, IPanelContainer
	{
		/// <summary>
		/// Parents the panel under this window's own transform.
		/// </summary>
		public void Attach(IPanel panel)
		{
			panel.Attach(transform);
		}
	}
}
