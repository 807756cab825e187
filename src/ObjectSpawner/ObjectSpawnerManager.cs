/*
 * Places every object-base entry under one "SpawnGroup" root on construction, and respawns
 * pickables after they are destroyed. A destroyed pickable is queued as due 1800 seconds later,
 * and one DOTween delayed call waits for the queue head. OnSpawn then reactivates the object if
 * its spot is free, or queues it again. Entries are always due 1800 seconds after queuing, so
 * queue order is due order. Level unload kills the pending call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LoadLevelManager.Signals;
using Survival;
using Survival.Components;
using UnityEngine;
using Zenject;

namespace ObjectSpawner
{
    public class ObjectSpawnerManager
    {
        public class SpawnAwait
        {
            public GameObject Obj;
            public float Time;
        }

        private readonly IPrefabProvider _prefabsManager;
        private readonly List<ObjectData> _objectBase;
        private readonly UnLoadLevel _unLoadLevel;
        private Queue<SpawnAwait> _spawnAwaits = new Queue<SpawnAwait>();
        private Tween _routine;
        private int _layerMask;
        private Transform _spawnGroup;

        public ObjectSpawnerManager(IPrefabProvider prefabsManager, List<ObjectData> objectBase, UnLoadLevel unLoadLevel)
        {
            _prefabsManager = prefabsManager;
            _objectBase = objectBase;
            _unLoadLevel = unLoadLevel;
            _layerMask = LayerMask.GetMask("Default", "Foundation", "Station", "Player", "Enimals");
            _unLoadLevel.Listen(Dispose);
            Init();
        }

        private void Init()
        {
            _spawnGroup = new GameObject() {name = "SpawnGroup"}.transform;
            foreach (var data in _objectBase)
            {
                var prefab = _prefabsManager.Get(data.Uid);
                var spawned = UnityEngine.Object.Instantiate(prefab, data.Position, data.Rotation);
                var spawnedTransform = spawned.transform;
                spawnedTransform.localScale = new Vector3(data.Scale, data.Scale, data.Scale);
                spawnedTransform.SetParent(_spawnGroup, false);
                var pickable = spawned.GetComponent<PickableComponent>();
                pickable.OnDestroy += () => PickableOnDestroy(pickable.gameObject);
                // Objects that overlap anything else at load start hidden.
                if (!IsFreePlace(spawnedTransform))
                    spawned.SetActive(false);
            }
        }


        private void CallSpawnDelay(float time)
        {
            var delay = Mathf.Max(0, time - Time.time);
            // Entries due within half a second run at once instead of through a tween, for example
            // due at 100.3 when Time.time is 100.
            if (delay < 0.5f)
                OnSpawn();
            else
                _routine = DOVirtual.DelayedCall(delay, OnSpawn);
        }

        private void OnSpawn()
        {
            var spawnAwait = _spawnAwaits.Dequeue();
            // A destroyed Unity object compares equal to null and leaves the cycle.
            if (spawnAwait.Obj != null)
                if (!ActiveObject(spawnAwait.Obj))
                    PickableOnDestroy(spawnAwait.Obj);
            // Clearing the handle lets PickableOnDestroy start a fresh timer after the queue
            // drains; a non-empty queue is rescheduled through Next.
            StopRoutine();
            if (_spawnAwaits.Count > 0)
                Next();
        }

        private bool ActiveObject(GameObject obj)
        {
            if (!IsFreePlace(obj.transform)) return false;
            obj.SetActive(true);
            return true;
        }

        private bool IsFreePlace(Transform current)
        {
            //Определили есть ли вообще при спавне
            var overlapSphere = Physics.OverlapSphere(current.position, 2, _layerMask);
            if (overlapSphere == null) return true;
            if (overlapSphere.Length == 0) return true;
            // Free when nothing on the masked layers lies within radius 2, or when the only hit
            // belongs to the object's own transform.
            return overlapSphere.Any(f => f.transform == current) && overlapSphere.Length == 1;
        }

        private void Next()
        {
            var spawnAwait = _spawnAwaits.Peek();
            CallSpawnDelay(spawnAwait.Time);
        }

        private void PickableOnDestroy(GameObject obj)
        {
            var spawnAwait = new SpawnAwait()
            {
                Obj = obj,
                Time = Time.time + 1800
            };
            _spawnAwaits.Enqueue(spawnAwait);
            // A running timer already covers earlier entries, and this entry waits its turn behind
            // them.
            if (_routine == null)
                CallSpawnDelay(spawnAwait.Time);
        }

        private void StopRoutine()
        {
            _routine.Kill();
            _routine = null;
        }

        private void Dispose()
        {
            if (_routine != null) _routine.Kill();
            _unLoadLevel.Unlisten(Dispose);
        }
    }
}
