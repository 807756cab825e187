/*
 * Runs the tutorial as a fixed sequence of quests, awakening one at a time through QuestSignals.
 * Start(index) stores the pending index in the data service and, after a four-second DOTween
 * delay, fires Awake for that quest and sets the stored index to -1. Each Done of a listed quest
 * advances _currentQuest and schedules the next quest, raising OnDoneTutorial after the last one.
 * Load resumes from a started tutorial quest or from a stored pending index.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using DG.Tweening;
using LoadLevelManager.Signals;
using Quests.Signals;
using Statistics;
using Survival.Controllers;
using Survival.Signals;

namespace Quests
{
    public class TutorialManager
    {
        public event Action OnDoneTutorial = () => { };

        /// <summary>
        /// Order matters: positions in this list are what _currentQuest and the stored await index
        /// refer to.
        /// </summary>
        private readonly List<string> _tutorialQuests = new List<string>
        {
            "Tutorial01",
            "Tutorial02",
            "Tutorial04",
            "Tutorial05",
            "Tutorial06",
            "Tutorial07",
            "Tutorial08",
            "Tutorial10",
            "Tutorial11",
            "Tutorial12",
            "Tutorial13",
            "Tutorial14",
            "Tutorial15",
            "Tutorial16",
            "Tutorial17",
            "Tutorial18",
            "Tutorial19",
            "Tutorial20",
            "Tutorial21",
            "Tutorial22",
            "Tutorial23",
            "Tutorial24",
            "Tutorial25",
            "Tutorial26",
            "Tutorial27",
            "Tutorial28",
            "Tutorial29",
            "Tutorial30",
        };

        private readonly QuestManager _questManager;
        private readonly QuestSignals _questSignals;
        private readonly StatisticsManager _statisticsManager;
        private readonly IDataService _service;
        private readonly TutorialStepDone _stepDone;
        private readonly UnLoadLevel _unLoadLevel;
        private readonly PlayerManager _playerManager;
        private Tween _delayCall;
        /// <summary>
        /// Index into _tutorialQuests of the current or pending tutorial quest.
        /// </summary>
        private int _currentQuest;

        public TutorialManager(
            QuestManager questManager,
            QuestSignals questSignals,
            StatisticsManager statisticsManager,
            IDataService service,
            TutorialStepDone stepDone,
            UnLoadLevel unLoadLevel,
            PlayerManager playerManager)
        {
            _questManager = questManager;
            _questSignals = questSignals;
            _statisticsManager = statisticsManager;
            _service = service;
            _stepDone = stepDone;
            _unLoadLevel = unLoadLevel;
            _playerManager = playerManager;
            _questSignals.Done.Listen(OnDone);
            _stepDone.Listen(OnStepDone);
            _unLoadLevel.Listen(Dispose);
        }

        private void OnStepDone(string step)
        {
            // A "Look" step schedules the delayed awake again for the current index.
            if (step == "Look")
            {
                Start(_currentQuest);
            }
        }

        public void Start()
        {
            _currentQuest = 0;
            Start(0);
        }

        private void Start(int index)
        {
            // Stored before the delay so that Load can resume if the level unloads during the four
            // seconds; set to -1 once Awake has fired.
            _service.SetInt("Tutorial.Await.Index", index);
            _delayCall = DOVirtual.DelayedCall(4, () =>
            {
                _questSignals.Awake.Fire(_tutorialQuests[index]);
                _service.SetInt("Tutorial.Await.Index", -1);
                _delayCall = null;
            });
        }

        private void OnDone(string quest)
        {
            // Done for quests outside the tutorial list leaves the sequence unchanged.
            if (_tutorialQuests.Contains(quest))
            {
                _currentQuest++;
                if (_currentQuest < _tutorialQuests.Count)
                {
                    Start(_currentQuest);
                }
                else
                {
                    OnDoneTutorial();
                }
            }
        }

        public void Load()
        {
            // Only the first started quest decides the result. A listed quest sets the index
            // without rescheduling, since it is already awake. If the player has finished the
            // tutorial the entry is skipped, and a uid without "Tutorial" ends the scan. An
            // unlisted uid containing "Tutorial" restarts the sequence at index 1.
            foreach (var entry in _questManager.Started)
            {
                var index = _tutorialQuests.FindIndex(f => f == entry.Uid);
                if (index != -1)
                {
                    _currentQuest = index;
                    return;
                }

                if (_playerManager.GetPlayerJson().IsDoneTutorial)
                {
                    continue;
                }

                if (!entry.Uid.Contains("Tutorial"))
                {
                    return;
                }

                _currentQuest = 1;
                Start(1);
                return;
            }

            // With no deciding started quest, Load resumes a delay interrupted by unload, unless
            // the index is -1 because Awake already fired.
            if (!_service.Has("Tutorial.Await.Index"))
            {
                return;
            }

            var awaitIndex = _service.GetInt("Tutorial.Await.Index");
            if (awaitIndex == -1)
            {
                return;
            }

            _currentQuest = awaitIndex;
            Start(awaitIndex);
        }

        private void Dispose()
        {
            if (_delayCall != null)
            {
                // Kills the pending delayed call so it cannot fire Awake after the level unloads.
                _delayCall.Kill();
            }

            _unLoadLevel.Unlisten(Dispose);
        }
    }
}
