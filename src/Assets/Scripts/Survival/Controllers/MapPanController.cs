/*
 * Each tick pans the map view using the joystick pitch as x and yaw as z, relative to the dummy's
 * transform.
 */
using UnityEngine;
using Zenject;

using Acme.Joys;

using Survival.Map;
using Survival.Views;

namespace Survival.Controllers
{
    public class MapPanController : ITickable
    {
		private readonly JoysPlayer _player;
		private readonly Dummy      _dummy;
		private readonly MapPanView _view;
		
		public MapPanController( MapPanView view, JoysPlayer player, Dummy dummy )
		{
			_view = view;
			_player = player;
			_dummy = dummy;

		}

		/// <summary>
		/// Always false.
		/// </summary>
		public bool IsPaused => false;

		public void Step()
		{
			_view.Move( new Vector3( _player.Pitch.Value, 0, _player.Yaw.Value ), _dummy.transform );
		}

		public void Tick()
		{
			Step();
		}
	}
}
