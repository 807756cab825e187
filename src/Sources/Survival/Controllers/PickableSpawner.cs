/*
 * Spawns pickable objects from a pool on a timer. LateStep checks a scheduled time, SpawnItem
 * draws a non-special item from ContainerGenerator, and InstantiateItem places it at a random
 * sideways offset and schedules the next spawn. A Pause signal freezes the remaining wait and
 * restores it on resume. After each regular spawn a "Dublon" special may also appear: one at a
 * time, on a 180 second cooldown, and not while its uid is in the list kept by AddSpecialItem and
 * RemoveSpecialItem. Listen wires the signals and the spawn callback, and Unlisten undoes them.
 */
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Views;
using Spreadsheets.Stepables;
using UnityEngine;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Statistics;

namespace Survival.Controllers
{
    public class PickableSpawner : ILateStepable
    {
        /// <summary>
        /// Time.time at which the next regular spawn is due.
        /// </summary>
        private float _next;
        /// <summary>
        /// Names of special items currently in the world; an entry is removed when that pickable's
        /// OnDestroy fires.
        /// </summary>
        private readonly List<string>    _spawnedSpecialItems = new List<string>();
        private readonly List<string>    _specialItems        = new List<string>();
        private readonly Settings _settings;
        private readonly PoolManager                 _pool;
        private readonly ContainerGenerator          _containerGenerator;
        private readonly Pause                       _onPause;
        private readonly Survival.Views.UIView.UIHudControlsPanel   _controlsPanel;
        private readonly TestSpawnPickable           _spawnPickable;
        private readonly AddSpecialItem              _addSpecial;
        private readonly RemoveSpecialItem           _removeSpecial;
        private readonly PaidAdvertise               _advertise;
        private readonly StatisticsManager           _statisticsManager;
        private Action<GameObject> _onSpawn;
        private float              _timeDifference;
        private bool               _isPause;

        /// <summary>
        /// Earliest Time.time for the next spawn of each special. Dublon starts at 180, so it
        /// cannot appear in the first 180 seconds.
        /// </summary>
        private readonly Dictionary<string, float> _specialSpawnTime = new Dictionary<string, float>();

        private const    float     _dublonSpawnTime = 180;

        public PickableSpawner(Settings settings, ContainerGenerator containerGenerator,
                               PoolManager pool, Pause onPause, Survival.Views.UIView.UIHudControlsPanel controlsPanel, TestSpawnPickable spawnPickable, AddSpecialItem getSpecial,
                               RemoveSpecialItem useSpecial, PaidAdvertise advertise, StatisticsManager statisticsManager)
        {
            _onPause           = onPause;
            _controlsPanel     = controlsPanel;
            _spawnPickable     = spawnPickable;
            _addSpecial        = getSpecial;
            _removeSpecial     = useSpecial;
            _advertise         = advertise;
            _statisticsManager = statisticsManager;
            _settings          = settings;
            _containerGenerator = containerGenerator;
            _pool = pool;
            // Back-reference so the pool can reach this spawner.
            _pool.Spawner = this;
            _next = _settings.Next();
            _onPause.Listen(isPause =>
            {
                if (isPause)
                {
                    _isPause        = isPause;
                    // Stores the remaining wait rather than the absolute time. With _next at 50
                    // and a pause at 47, 3 is kept; resuming at 120 sets _next to 123.
                    _timeDifference = _next - Time.time;
                }
                else
                {
                    _isPause = isPause;
                    _next    = _timeDifference + Time.time;
                }
            });

            // Only Dublon is registered, and CheckSpecialEvent indexes this dictionary by that
            // name.
            _specialSpawnTime.Add("Dublon", _dublonSpawnTime);
        }

        public string[] SpecialItems => _specialItems.ToArray();

        public void Listen(Action<GameObject> onSpawn)
        {
            _onSpawn = onSpawn;
            _spawnPickable.Listen(OnTestSpawn);
            // Each object the pool instantiates gets a PickableComponent, which InstantiateItem
            // later fetches with GetComponent.
            _pool.Listen(OnInstantiate);
            _addSpecial.Listen(OnGetSpecial);
            _removeSpecial.Listen(OnUseSpecial);
        }

        private void OnUseSpecial(string uid)
        {
            _specialItems.Remove(uid);
        }

        private void OnGetSpecial(string uid)
        {
            if (!_specialItems.Contains(uid))
            {
                _specialItems.Add(uid);
            }
        }

        private void OnTestSpawn(string uid)
        {
            InstantiateItem(_containerGenerator.Get(uid));
        }

        public void Unlisten()
        {
            _onSpawn = null;
            _pool.Unlisten();
            _spawnPickable.Unlisten(OnTestSpawn);
            _addSpecial.Unlisten(OnGetSpecial);
            _removeSpecial.Unlisten(OnUseSpecial);
        }

        private void OnInstantiate(GameObject gameObject)
        {
            gameObject.AddComponent<PickableComponent>();
        }

        public bool IsPaused => false;

        public void LateStep()
        {
            // Fires once the scheduled time has passed. A failed instantiate leaves _next in the
            // past, so the spawn is retried on the next late step.
            if (!_isPause && _next < Time.time)
            {
                SpawnItem();
            }
        }

        private void SpawnItem()
        {
            IPickable item;

            do
            {
                // Specials are redrawn here; they appear only through CheckSpecialEvent or a test
                // spawn by uid.
                item = _containerGenerator.Get();
            } while (item.Special);

            InstantiateItem(item);
            CheckSpecialEvent();
        }

        public void SpawnEditor()
        {
            SpawnItem();
        }

        private bool InstantiateItem(IPickable item, Action destroyed = null)
        {
            // A null from the pool returns false before any setup, leaving the schedule unchanged.
            var go = _pool.Get(item.Uid);

            if (go == null)
            {
                return false;
            }

            var      t         = go.transform;
            var      pickable  = go.GetComponent<PickableComponent>();
            pickable.Uid = item.Uid;

            // Optional cleanup hook, used for specials to clear their spawned mark when the object
            // is destroyed.
            if (destroyed != null) pickable.OnDestroy += destroyed;
            pickable.Enable();

            // The callback runs before position and rotation are set below.
            if (_onSpawn != null)
            {
                _onSpawn(go);
            }

            if (!item.Special)
            {
                // The offset is a fraction times Width. With the default Width of 100, regular
                // items land between -50 and 50 on local x and specials between -10 and 10.
                t.localPosition = new Vector3(GetPosition()*_settings.Width, 0, 0);
            }
            else
            {
                pickable.Special = true;
                t.localPosition  = new Vector3(GetSpecialPosition()*_settings.Width, 0, 0);
            }

            t.rotation = Quaternion.identity;
            // Every successful instantiate reschedules the timer, including specials and test
            // spawns.
            _next      = _settings.Next();
            return true;
        }

        private void CheckSpecialEvent()
        {
            string itemName = "Dublon";
            // Skipped while a Dublon is already in the world or its uid is in the special-items
            // list.
            if (!_spawnedSpecialItems.Contains(itemName) && !_specialItems.Contains(itemName))
            {
                float spawnTime = _specialSpawnTime[itemName];

                // Short-circuiting means InstantiateItem is tried only after the cooldown. The new
                // cooldown, the ad preload and the spawned mark are applied only if it succeeds.
                if (Time.time > spawnTime &&
                    InstantiateItem(_containerGenerator.Get(itemName),
                        () => _spawnedSpecialItems.Remove(itemName)))
                {
                    _specialSpawnTime[itemName] = Time.time + _dublonSpawnTime;
                    _advertise.Preload(Advertise.Video);
                    _spawnedSpecialItems.Add(itemName);
                }
            }
        }

        private float GetPosition()
        {
            // Rejection sampling: a uniform position is kept with probability Curve(pos), so if
            // Curve(0.2) is 0.5, a drawn 0.2 is accepted half the time. After 10 rejections a
            // plain uniform position is returned.
            for (int i = 0; i < 10; i++)
            {
                var pos = UnityEngine.Random.Range(-0.5f, 0.5f);
                if (UnityEngine.Random.value < _settings.Curve.Evaluate(pos))
                {
                    return pos;
                }
            }
            return UnityEngine.Random.Range(-0.5f, 0.5f);
        }

        private float GetSpecialPosition()
        {
            for (int i = 0; i < 10; i++)
            {
                // Same sampling over the narrower -0.1 to 0.1 range, using SpecialCurve.
                var pos = UnityEngine.Random.Range(-0.1f, 0.1f);
                if (UnityEngine.Random.value < _settings.SpecialCurve.Evaluate(pos))
                {
                    return pos;
                }
            }
            return UnityEngine.Random.Range(-0.1f, 0.1f);
        }

        [Serializable]
        public class Settings
        {
            public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public AnimationCurve SpecialCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            public float          Width = 100;

            [Header("Spawn time")]
            public float Min = 4;
            public float Max = 10;       

            public float Next()
            {
                // The float overload of Random.Range includes both ends, so with the defaults the
                // next spawn comes 4 to 10 seconds from now.
                return Time.time + UnityEngine.Random.Range(Min, Max);
            }
        }
    }
}
