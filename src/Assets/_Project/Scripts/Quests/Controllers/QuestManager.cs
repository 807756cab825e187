/*
 * Tracks the player's started quests through the states Start, Finished and Done, driven by the
 * QuestSignals listeners attached in the constructor. Awake adds an entry and stores a baseline
 * for each statistic condition. Statistic events and stack container changes both run OnProgress,
 * which uses IsComplete to compare current statistics or inventory counts against each quest's
 * conditions and marks completed quests Finished. Done removes the entry, grants the rewards and
 * experience, and shows a screen message. Progress is kept under one data service key, and Save
 * does nothing until Load or Clear has run; Dispose saves when the level unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Containers.Controllers;
using InteractableInterface.Signals;
using JetBrains.Annotations;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Quests.Enums;
using Quests.Signals;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.PrimitiveView.Models;
using Things.Models;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quests
{
    public class QuestManager
    {
        /// <summary>
        /// Data service key under which Save, Load and Clear keep the quest progress.
        /// </summary>
        private const string QuestProgressEntry = "Quests.Progress";
        /// <summary>
        /// Entries for quests that were awakened or loaded and are not yet done; Done removes them,
        /// and Get and Has search this list.
        /// </summary>
        private readonly List<QuestEntry> _quests = new List<QuestEntry>();
        private readonly QuestsDatabase _db;
        private readonly StatisticsManager _statistic;
        private readonly StatisticEvent _onProgress;
        private readonly QuestSignals _signals;
        private readonly AddItem _addItem;
        private readonly IDataService _service;
        private readonly AnalyticsManager _analitics;
        private readonly AddExpirience _addExpirience;
        private readonly ScreenMessage _screenMessage;
        private readonly LocalizationManager _localization;
        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
        private readonly ObserverManager _observerManager;
        private readonly RegisterInteractable _registerInteractable;
        private readonly UnregisterInteractable _unregisterInteractable;
        private readonly Items _itemsDb;
        private readonly StackContainer _stackContainer;
        private readonly UnLoadLevel _unLoadLevel;
        /// <summary>
        /// Uid of the most recently awakened quest, registered with the observer manager in the
        /// constructor; the _questStartUid property reads and writes through it.
        /// </summary>
        private readonly Observable<string> _observableQuestStartUid = new Observable<string>("QuestStartUid", true);
        private string _questDoneTxt;
        private string _questStartUid
        {
            get { return _observableQuestStartUid.Value; }
            set { _observableQuestStartUid.SetValue(value); }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later additions and
        /// removals.
        /// </summary>
        public List<QuestEntry> Started
        {
            get { return _quests; }
        }

        public QuestManager(
            QuestsDatabase db,
            StatisticsManager statistic,
            StatisticEvent onProgress,
            QuestSignals signals,
            AddItem addItem,
            IDataService service,
            AnalyticsManager analitics,
            AddExpirience addExpirience,
            ScreenMessage screenMessage,
            LocalizationManager localization,
            LocalizationSignal.OnLanguageChanged onLanguageChanged,
            ObserverManager observerManager,
            RegisterInteractable registerInteractable,
            UnregisterInteractable unregisterInteractable,
            Items itemsDB,
            StackContainer stackContainer,
            UnLoadLevel unLoadLevel
        )
        {
            _db = db;
            _onProgress = onProgress;
            _signals = signals;
            _addItem = addItem;
            _service = service;
            _analitics = analitics;
            _addExpirience = addExpirience;
            _screenMessage = screenMessage;
            _localization = localization;
            _onLanguageChanged = onLanguageChanged;
            _observerManager = observerManager;
            _registerInteractable = registerInteractable;
            _unregisterInteractable = unregisterInteractable;
            _itemsDb = itemsDB;
            _stackContainer = stackContainer;
            _unLoadLevel = unLoadLevel;
            _statistic = statistic;
            // Any stack container change runs Refresh, so inventory-based conditions are
            // re-checked without a statistic event.
            _stackContainer.Listen(Refresh);
            _onProgress.Listen(OnProgress);
            _signals.Awake.Listen(Awake);
            _signals.Start.Listen(Start);
            _signals.Finish.Listen(Finish);
            _signals.Done.Listen(Done);
            _observerManager.RegisterObservable(_observableQuestStartUid);
            // Re-reads the localized quest-done caption whenever the language changes; the call
            // below fills it once at construction.
            _onLanguageChanged.Listen(SetQuestTxt);
            _unLoadLevel.Listen(Dispose);
            SetQuestTxt();
        }

        private void Refresh()
        {
            // OnProgress ignores both of its arguments, so this empty key and null entry simply
            // re-check every started quest.
            OnProgress(string.Empty, null);
        }

        private void SetQuestTxt()
        {
            _questDoneTxt = _localization.Get("QuestDone", "Name");
        }

        private void OnProgress(string key, StatisticEntry entry)
        {
            // Completed uids are gathered during the scan and finished afterwards, outside the
            // loop over _quests.
            var completes = new List<string>();
            foreach (var instance in _quests)
            {
                // Quests already Finished are skipped, so Finish and the unlisten calls run once
                // per completion.
                if (instance.State == QuestState.Finished || !IsComplete(instance))
                {
                    continue;
                }

                // A completed quest stops listening to its condition keys in the statistics
                // manager.
                foreach (var conditionEntry in instance.Conditions)
                {
                    _statistic.Unlisten(conditionEntry.Key);
                }

                completes.Add(instance.Uid);
            }

            foreach (var uid in completes)
            {
                Finish(uid);
            }
        }

        /// <summary>
        /// Returns true when every tracked condition is met or when any met condition has
        /// IsBaseStep set, and a quest missing from the database counts as complete. Database
        /// conditions that the entry does not track are skipped and never fail the quest. Each
        /// newly met condition sends one tutorial-step analytics event.
        /// </summary>
        private bool IsComplete([NotNull] QuestEntry instance)
        {
            var quest = _db.Get(instance.Uid);
            if (quest == null)
            {
                return true;
            }

            var isSuccess = true;
            var isSetBaseStep = false;
            // Holds the condition's position in the database list, starting at 0; it advances for
            // skipped conditions too, so the step number matches that position.
            var tutorialStep = -1;
            foreach (var condition in quest.Conditions)
            {
                tutorialStep++;
                var isComplite = false;
                // Entries are matched to definitions by key, not by position.
                var currentCondition = instance.Conditions.SingleOrDefault(f => f.Key == condition.Key);
                if (currentCondition == null)
                {
                    continue;
                }

                if (!condition.InInventory)
                {
                    var stat = _statistic.GetLocalEntry(condition.Key);
                    // Progress is measured from the baseline stored at Awake: a baseline of 3, a
                    // current stat of 8 and a required value of 5 give progress 5, which meets the
                    // condition.
                    var progress = stat[condition.ValueKey] - currentCondition.Value;
                    if (progress < condition.Value)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        isComplite = true;
                        if (condition.IsBaseStep)
                        {
                            isSetBaseStep = true;
                        }
                    }
                }
                else
                {
                    // Inventory conditions compare the live count of that thing in the stack
                    // container against the required value, with no baseline.
                    var value = _stackContainer.Count(new ThingType(condition.Key));
                    Debug.Log($"[QuestManager] Key: {condition.Key} Value: {value}");
                    if (condition.Value > value)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        isComplite = true;
                        if (condition.IsBaseStep)
                        {
                            isSetBaseStep = true;
                        }
                    }
                }

                if (!isComplite)
                {
                    continue;
                }

                // IsAnalized limits the analytics event to the first time each condition is found
                // met.
                if (currentCondition.IsAnalized)
                {
                    continue;
                }

                // Removes the substring "Tutorial" from the quest uid, so "Tutorial05" becomes
                // "05".
                var uid = quest.Uid.Replace("Tutorial", string.Empty);
                // Pads single-digit steps with a zero: step 3 becomes "03", while step 12 stays
                // "12".
                var step = tutorialStep.ToString().Length == 1 ? "0" + tutorialStep : tutorialStep.ToString();
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    {"tutorial", uid},
                    {"step", step},
                    {"tutorial.step", $"{uid}.{step}"}
                };
                _analitics.Event("quest.tutorial.step", data);
                // Load restores this flag from saved progress, so the event is not sent again
                // after a reload.
                currentCondition.IsAnalized = true;
            }

            return isSuccess || isSetBaseStep;
        }

        private void Awake(string uid)
        {
            // Get relies on Single, so this guard keeps Awake from adding a second entry for the
            // same uid.
            if (Has(uid))
            {
                return;
            }

            var quest = _db.Get(uid);
            var questEntry = new QuestEntry(quest);
            for (var i = 0; i < quest.Conditions.Count; i++)
            {
                var condition = quest.Conditions[i];
                if (condition.InInventory)
                {
                    continue;
                }

                var stat = _statistic.GetLocalEntry(condition.Key);
                // For ValueKeyEnum.Last the baseline is not overwritten; otherwise it is the
                // current stat value, or 0 when the statistic has no local entry.
                if (condition.ValueKey != ValueKeyEnum.Last)
                {
                    questEntry.Conditions[i].Value = stat != null ? stat[condition.ValueKey] : 0;
                }

                // Registers the key with the statistics manager; OnProgress unlistens it once the
                // quest completes.
                _statistic.Listen(condition.Key);
            }

            _registerInteractable.Fire(quest.InteractableSelect);
            _quests.Add(questEntry);
            // Publishes the uid through the observable created above.
            _questStartUid = uid;
            _signals.Change.Fire(uid);
            // A quest with no conditions is finished at once through the Finish signal.
            if (quest.Conditions.Count == 0)
            {
                _signals.Finish.Fire(uid);
            }

            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"name", uid}
            };
            _analitics.Event("quest.event.start", data);
        }

        private void Start(string uid)
        {
            // Get uses Single, so Start, Finish and Done throw when the uid is not in the started
            // list.
            Get(uid).State = QuestState.Start;
            _signals.Change.Fire(uid);
        }

        private void Finish(string uid)
        {
            Get(uid).State = QuestState.Finished;
            Debug.Log("[QuestManager] Finish");
            _unregisterInteractable.Fire();
            _signals.Change.Fire(uid);
        }

        private void Done(string uid)
        {
            var entry = Get(uid);
            entry.State = QuestState.Done;
            // The entry leaves the started list before the rewards are granted, so a later Save no
            // longer stores it.
            _quests.Remove(entry);
            var quest = _db.Get(uid);
            foreach (var ingredient in quest.Rewards)
            {
                _addItem.Fire(ingredient.Thing.Uid, ingredient.Amount);
            }

            _signals.Change.Fire(uid);
            _addExpirience.Fire(quest.Exp);

            var subs = new List<SplashSub>();
            // Builds one line per reward, "+" followed by the amount and the localized name, for
            // example "+3 " and the item's name, shown with that item's icon.
            foreach (var ingredient in quest.Rewards)
            {
                var item = _itemsDb.Get(ingredient.Thing.Uid);
                subs.Add(
                    new SplashSub(
                        item.Icon,
                        string.Format("+{0} {1}", ingredient.Amount, _localization.Get(ingredient.Thing.Uid, "Name"))
                    )
                );
            }

            // The message uses the quest icon and the caption that SetQuestTxt keeps current.
            _screenMessage.Fire(new ItemAdd(quest.Icon, _questDoneTxt, subs.ToArray()));
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"name", uid}
            };
            _analitics.Event("quest.event.done", data);
        }

        private bool Has(string uid)
        {
            return _quests.Any(f => f.Uid == uid);
        }

        public void Load()
        {
            // Set before the early return, so Save works even when nothing was stored.
            _loaded = true;
            if (!_service.Has(QuestProgressEntry))
            {
                return;
            }

            var questsJson = _service.GetObject<QuestsJson>(QuestProgressEntry);
            foreach (var savedQuest in questsJson.Quests)
            {
                var questDb = _db.Get(savedQuest.U);
                if (questDb != null)
                {
                    // For quests still in the database, conditions are rebuilt from the database's
                    // current list, taking stored values where keys match.
                    var conditions = GetActualCondition(questDb, savedQuest);
                    var entry = new QuestEntry(savedQuest.U, savedQuest.T, savedQuest.S, conditions);
                    _quests.Add(entry);
                    _registerInteractable.Fire(questDb.InteractableSelect);
                    foreach (var conditionEntry in entry.Conditions)
                    {
                        _statistic.Listen(conditionEntry.Key);
                    }
                }
                else
                {
                    // A saved quest missing from the database is kept with no conditions, so
                    // nothing is listened to for it and IsComplete treats it as complete.
                    var entry = new QuestEntry(savedQuest.U, savedQuest.T, savedQuest.S, new List<ConditionEntry>());
                    _quests.Add(entry);
                    foreach (var conditionEntry in entry.Conditions)
                    {
                        _statistic.Listen(conditionEntry.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the entries in database order so that index i in the second loop matches
        /// questDB.Conditions[i]. A stored item with the same key K supplies the baseline V and the
        /// analytics flag A. A condition without a stored item gets its baseline the same way Awake
        /// sets one.
        /// </summary>
        private List<ConditionEntry> GetActualCondition(Quest questDB, JsonQuestEntry questLoaded)
        {
            var result = new List<ConditionEntry>();
            foreach (var questCondition in questDB.Conditions)
            {
                result.Add(new ConditionEntry(questCondition.Key));
            }

            var items = questLoaded.I.ToList();
            var i = 0;
            foreach (var conditionEntry in result)
            {
                var condition = questDB.Conditions[i];
                var index = items.FindIndex(f => f.K == conditionEntry.Key);
                if (index != -1)
                {
                    conditionEntry.Value = items[index].V;
                    conditionEntry.IsAnalized = items[index].A;
                }
                else
                {
                    var stat = _statistic.GetLocalEntry(conditionEntry.Key);
                    if (condition.ValueKey != ValueKeyEnum.Last)
                    {
                        conditionEntry.Value = stat != null ? stat[condition.ValueKey] : 0;
                    }
                }

                i++;
            }

            return result;
        }

        public QuestProgress GetQuestProgress(string uid)
        {
            var quest = _quests.SingleOrDefault(f => f.Uid == uid);
            // Returns the default QuestProgress when the uid is not among the started quests.
            return quest == null ? default(QuestProgress) : GetProgress(quest);
        }

        /// <summary>
        /// Builds one StepProgress per database condition, holding the key, current progress,
        /// required value and whether the condition is met, using the same comparisons as
        /// IsComplete. Progress and the required value are cast to int.
        /// </summary>
        private QuestProgress GetProgress(QuestEntry entry)
        {
            var quest = _db.Get(entry.Uid);
            if (quest == null)
            {
                return default(QuestProgress);
            }

            var steps = new StepProgress[quest.Conditions.Count];
            for (var i = 0; i < quest.Conditions.Count; i++)
            {
                var condition = quest.Conditions[i];
                var conditionEntry = entry.Conditions.SingleOrDefault(f => f.Key == condition.Key);
                if (conditionEntry == null)
                {
                    steps[i] = new StepProgress(condition.Key, 0, (int) condition.Value, false);
                }

                if (!condition.InInventory)
                {
                    var stat = _statistic.GetLocalEntry(condition.Key);
                    var progress = stat[condition.ValueKey] - conditionEntry.Value;
                    steps[i] = new StepProgress(condition.Key, (int) progress, (int) condition.Value,
                        !(progress < condition.Value));
                }
                else
                {
                    var value = _stackContainer.Count(new ThingType(condition.Key));
                    steps[i] = new StepProgress(condition.Key, value, (int) condition.Value, !(value < condition.Value));
                }
            }

            return new QuestProgress(entry.Uid, steps);
        }

        public void Save()
        {
            // Until Load or Clear has run, the list may not reflect stored data, so saving is
            // skipped rather than overwriting or deleting the stored entry.
            if (!_loaded)
            {
                return;
            }

            // An empty list deletes the key instead of storing an empty record.
            if (_quests.Count > 0)
            {
                _service.SetObject(QuestProgressEntry, new QuestsJson(_quests));
            }
            else
            {
                _service.Delete(QuestProgressEntry);
            }
        }

        public void Clear()
        {
            // Deletes the stored progress and marks the manager as loaded, so the next Save writes
            // the current state.
            _loaded = true;
            _service.Delete(QuestProgressEntry);
        }

        public QuestEntry Get(string uid)
        {
            return _quests.Single(x => x.Uid == uid);
        }

        private void Dispose()
        {
            // Saves progress on level unload before detaching from the language and unload
            // signals.
            Save();
            _onLanguageChanged.Unlisten(SetQuestTxt);
            _unLoadLevel.Unlisten(Dispose);
        }

        private bool _loaded;
    }
}
