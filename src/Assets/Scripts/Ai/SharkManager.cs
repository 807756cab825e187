/*
 * Adapts Shark to IStepable, forwarding Step and reporting the shark's pause state.
 */
using Spreadsheets.Stepables;

namespace Survival.Ai
{
	public class SharkManager : IStepable
	{
		private readonly Shark _shark;
		public bool IsPaused => _shark.IsPaused;

		public SharkManager(Shark shark)
		{
			_shark = shark;
		}

		public void Step()
		{
			_shark.Step();
		}
	}
}
