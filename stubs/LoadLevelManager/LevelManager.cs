// Replacement of the maker's scene loader (LoadLevelManager, LoadLevelManager.Signals): LevelManager.LoadScene fires UnLoadLevel, then loads the scene.
using LoadLevelManager.Signals;
using Zenject;

namespace LoadLevelManager
{
	public class LevelManager
	{
		private readonly UnLoadLevel _unLoadLevel;

		public LevelManager(UnLoadLevel unLoadLevel)
		{
			_unLoadLevel = unLoadLevel;
		}

		public void LoadScene(string name)
		{
			_unLoadLevel.Fire();
			UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		}
	}
}

namespace LoadLevelManager.Signals
{
	public class UnLoadLevel : Signal<UnLoadLevel>
	{
	}
}
