// The first-run hints: how to move, then how to look around, then how to use the hook; IsStart while they run.
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Tutorial
{
	public class UITutorialView : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key set to 1 after the last step, so later starts show no hints.
		/// </summary>
		private const string Done = "Tutorial.Hints";

		[SerializeField] private GameObject _move;
		[SerializeField] private GameObject _look;
		[SerializeField] private GameObject _hook;

		[Inject] private TutorialStepDone _stepDone;

		public static bool IsStart { get; private set; }

		public void Listen()
		{
			// Removing the handler first means that calling Listen twice still registers OnStep
			// only once.
			_stepDone.Unlisten(OnStep);
			_stepDone.Listen(OnStep);
		}

		public void StartTutorial()
		{
			// True only while the key is unset or 0. The property is static, so code elsewhere can
			// read it.
			IsStart = PlayerPrefs.GetInt(Done) == 0;
			Show(IsStart ? _move : null);
		}

		private void OnStep(string step)
		{
			if (!IsStart)
				return;
			// Each known step shows the next hint whatever is on screen. Unknown step names are
			// ignored.
			switch (step)
			{
				case "Move":
					Show(_look);
					break;
				case "Look":
					Show(_hook);
					break;
				case "HookPull":
					Show(null);
					IsStart = false;
					PlayerPrefs.SetInt(Done, 1);
					break;
			}
		}

		/// <summary>
		/// Exactly one hint is active, or none when hint is null.
		/// </summary>
		private void Show(GameObject hint)
		{
			_move.SetActive(hint == _move);
			_look.SetActive(hint == _look);
			_hook.SetActive(hint == _hook);
		}

		private void OnDestroy()
		{
			// Reset so the static flag doesn't outlive this view.
			IsStart = false;
			_stepDone.Unlisten(OnStep);
		}
	}
}
