// Replacement of the maker's step loop (Spreadsheets.Stepables): IStepable, ILateStepable, StepableManager (Step / LateStep each frame unless IsPaused).
using System.Collections.Generic;
using Zenject;

namespace Spreadsheets.Stepables
{
	public interface IStepable
	{
		bool IsPaused { get; }
		void Step();
	}

	public interface ILateStepable
	{
		bool IsPaused { get; }
		void LateStep();
	}

	public class StepableManager : ITickable, ILateTickable
	{
		private readonly List<IStepable> _stepables;
		private readonly List<ILateStepable> _lateStepables;

		public StepableManager(List<IStepable> stepables, List<ILateStepable> lateStepables)
		{
			_stepables = stepables;
			_lateStepables = lateStepables;
		}

		public void Tick()
		{
			for (var i = 0; i < _stepables.Count; i++)
			{
				if (!_stepables[i].IsPaused)
				{
					_stepables[i].Step();
				}
			}
		}

		public void LateTick()
		{
			for (var i = 0; i < _lateStepables.Count; i++)
			{
				if (!_lateStepables[i].IsPaused)
				{
					_lateStepables[i].LateStep();
				}
			}
		}
	}
}
