/*
 * Decides when a hammer-type build tool can place a construction, and places it. IsActual runs its
 * checks on every call: the screen must be gameplay, the selected cell must hold a Build-class
 * hammer or metal hammer with a construction element, and the plane cast must find a ground point
 * in range, after which the placement preview is shown. Press records the held item and starts the
 * arm animation with Release as its callback. Release builds only when the preview accepts, then
 * removes the held item and counts the statistic.
 */
using Construct.Model;
using Survival.Signals;
using Survival.Windows;
using Containers.Controllers;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
	public class Build :IActivityLerp
	{
		private readonly Constructions _constructions;
		private readonly BuilderPreviewManager _preview;
		private readonly StackContainer _container;
		private readonly Arms _arms;
		private readonly Signals.Swimming _onSwimming;
		private readonly BuildComplete _buildComplete;
		private readonly HorizontalPlane _plane;
		private readonly global::Statistics.Signals.StatisticsInc _statisticsInc;
		private Construction _construction;
		private readonly Transform _transform;
		private bool _use;
		private ThingType _currentUsed;

		public Build(StackContainer container, Constructions constructions, BuilderPreviewManager preview,
			BuildComplete buildComplete, Arms arms, Signals.Swimming onSwimming, HorizontalPlane plane, global::Statistics.Signals.StatisticsInc statisticsInc)
		{
			_container = container;
			_constructions = constructions;
			_preview = preview;
			_buildComplete = buildComplete;
			_arms = arms;
			_onSwimming = onSwimming;
			_plane = plane;
			_statisticsInc = statisticsInc;

			// Camera.main is read once here, so the casts in IsActual use the transform of the
			// camera that exists when this activity is built.
			_transform = Camera.main.transform;

			// Entering water hides the preview. Leaving water does nothing here, so the preview
			// returns only when a later IsActual shows it.
			_onSwimming.Listen(isSwim =>
			{
				if (isSwim)
				{
					_preview.Hide();
				}
			});
		}

		public string Icon => "function_icon_01";
		public int Priority => 502;

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Gameplay)
			{
				_preview.Hide();
				return false;
			}

			Containers.Models.Cell cell = _container.Selected();
			bool isBuildTool = cell != null
				&& cell.Thing != null
				&& (cell.Thing.Use == ThingUse.Hammer || cell.Thing.Use == ThingUse.MetalHammer) 
				&& cell.Thing.Kind == ThingClass.Build;

			if (isBuildTool)
			{
				if (cell.Thing.OnBuild.Element == string.Empty)
				{
					return false;
				}

				_construction = _constructions.Find(cell.Thing.OnBuild.Element);

				_arms.Draw(cell.Thing.Uid, cell.Thing.Use);

				Vector3 point;
				Vector3 origin = _transform.position;
				bool isCast = _plane.Cast(origin, _transform.rotation, out point);

				if (isCast)
				{
					// Setting the origin to the hit height makes the distance horizontal. A camera
					// at (0, 1.7, 0) and a point at (3, 0, 0) give 3, which is inside the 0.4 to 4
					// range, so the preview is shown.
					origin.y = point.y;
					float distance = Vector3.Distance(origin, point);

					if (distance < 0.4f || distance > 4f)
					{
						_preview.Hide();
						return false;
					}

					return _preview.Show(_transform.position, point, _construction);
				}

				_preview.Hide();
				return false;
			}

			_preview.Hide();
			return false;
		}


		public void Act()
		{
			Press();
		}

		public bool IsUse()
		{
			return _use;
		}

		public float Press()
		{
			_use = true;

			Containers.Models.Cell cell = _container.Selected();

			if(cell.Thing != null)
			{
				_currentUsed = cell.Thing.Uid;
				// Release is passed as the arm callback, so the build is attempted there and not
				// here.
				_arms.Use(cell.Thing.Use, Release);
			}

			return 0;
		}

		public void Release()
		{
			_use = false;

			// If the preview rejects the placement, nothing is built and the held item stays in
			// the container.
			if (!_preview.Accept())
			{
				return;
			}

			_buildComplete.Fire(_currentUsed.Uid);

			_container.Remove(_currentUsed);

            _statisticsInc.Fire("build.item." + _currentUsed.Uid);
		}
	}
}
