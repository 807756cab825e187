/*
 * An activity that is offered on the main screen while the selected stack cell holds a thing used
 * as an axe. IsActual caches that cell, draws the arms and reads the tool's reach from ArmsData.
 * Act plays the arm use animation with Hit as its callback. Hit casts a ray from the screen
 * centre. A construction or a pickable item must be struck four times in a row before its release
 * action runs. A construction refunds half its recipe, rounded up, and is removed. An item grants
 * its entries, statistics and experience, or a special item, and is then destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using Things.Enums;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Ux;
using Survival.Windows;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    public class Axe : IActivity
    {
        private readonly StackContainer _container;
        private Cell _selected;
        private readonly Arms _arms;
        private readonly ArmsData _armsData;
        private readonly ResourcesManager _resourcesManager;
        private readonly Builder _building;
        private readonly Items _itemsDB;
        private readonly AddItem _addItem;
        private readonly AddSpecialItem _addSpecialItem;
        private readonly PickablesManager _pickablesManager;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly AddExpirience _addExpirience;
        private float _distance;
        private int _damage;
        private string _objectUid;
        private int _hitCount;
        private int _needHitCount;
        /// <summary>
        /// Raycasts only hit colliders on these three named layers.
        /// </summary>
        private readonly int _layerMask;

        public Axe(StackContainer container, Arms arms, ArmsData armsData,
            ResourcesManager resourcesManager, Builder building, Items itemsDB,
            AddItem addItem, AddSpecialItem addSpecialItem, 
            PickablesManager pickablesManager, StatisticsAdd statisticsAdd,
            AddExpirience addExpirience)
        {
            _container = container;
            _arms = arms;
            _armsData = armsData;
            _resourcesManager = resourcesManager;
            _building = building;
            _itemsDB = itemsDB;
            _addItem = addItem;
            _addSpecialItem = addSpecialItem;
            _pickablesManager = pickablesManager;
            _statisticsAdd = statisticsAdd;
            _addExpirience = addExpirience;
            _layerMask = LayerMask.GetMask("Default", "Foundation", "Station");
        }
        public string Icon => "function_icon_04";
        public int Priority => 501;
        public bool IsActual(ScreenState state)
        {
            if (ScreenState.Main != state)
            {
                // Leaving the main screen drops the cached cell, and the activity reports itself
                // as not actual.
                if (_selected == null) return false;
                
                _selected = null;
                return false;
            }
            
            _selected = _container.Selected();
            var actualActivity = 
                _selected != null && _selected.Thing != null &&
                _selected.Thing.Use == ThingUse.Axe;
            if (actualActivity)
            {
                // The arms are drawn whenever this check passes, so the held tool always matches
                // the current selection.
                _arms.Draw(_selected.Thing.Uid,_selected.Thing.Use);
                // Reach and damage are looked up by the thing's Uid as a string. Get is called
                // once for each value.
                _distance = _armsData.Get(_selected.Thing.Uid.ToString()).Distance;
                _damage = _armsData.Get(_selected.Thing.Uid.ToString()).Damage;
            }
            return actualActivity;
        }
        public void Act()
        {
            // This dereferences _selected, so Act relies on IsActual having just returned true.
            _arms.Use(_selected.Thing.Use, Hit);
        }
        private void Hit()
        {
            // The ray goes through the middle of the screen from Camera.main.
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            // Trigger colliders are ignored, and only hits within the tool's reach count.
            if (Physics.Raycast(ray, out var hit, _distance, _layerMask, QueryTriggerInteraction.Ignore))
            {
                var collider = hit.collider;
                if (collider == null) return;
            
                if (collider.CompareTag("Build"))
                {
                    // The ConstructionInstance is taken from the ancestor that sits directly under
                    // a BuildFoundation object, not from the collider that was hit.
                    var build = GetParentObject(hit.transform).GetComponent<ConstructionInstance>();
                    CalculateCount(build, () =>
                    {
                        var recipe = _itemsDB.GetRecipe(build.Element);
                        foreach (var ingredient in recipe.Ingredients)
                        {
                            // Each ingredient refunds half its amount, rounded up. For example, an
                            // amount of 5 gives 2.5, which rounds to 3, and an amount of 1 gives
                            // 1.
                            var countItem = Mathf.CeilToInt(ingredient.Amount / 2f);
                            _addItem.Fire(ingredient.Thing.Uid, countItem);
                        }
                        
                        _building.RemoveObject(build.Uid);
                    });
                }
                else if (collider.CompareTag("Item"))
                {
                    var component = hit.transform.GetComponent<Components.PickableComponent>();

                    CalculateCount(component, () =>
                    {
                        if (!component.Special)
                        {
                            var pickable = _pickablesManager.Get(component.Uid);
                            // The item yields only when its kind and thing match the selected
                            // tool. Otherwise the lambda returns without destroying it.
                            // CalculateCount has still reset its target, so the next hit starts a
                            // new count.
                            if (pickable.Kind == _selected.Thing.Kind && pickable.Thing == _selected.Thing.Uid)
                            {
                                var entries = pickable.GetEntries();
                                var items = entries as IList<IItemEntry> ?? entries.ToList();

                                var count = 0;
                                foreach (var item in items)
                                {
                                    count += item.Count;
                                    _addItem.Fire(item.Uid, item.Count);
                                    _statisticsAdd.Fire($"resource.collected.{item.Uid}", item.Count);
                                }
                                _statisticsAdd.Fire($"resource.collected.all", count);
                                // Grants 10 experience per entry, so 3 entries give 30. An item
                                // with no entries grants nothing.
                                var expAmount = 10 * items.Count;
                                if (expAmount > 0)
                                {
                                    _addExpirience.Fire(expAmount);
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            _addSpecialItem.Fire(component.Uid);
                        }
                        
                        component.Destroy();
                    });
                }
            }
        }
        /// <summary>
        /// Counts consecutive hits on one Unity object by instance id. The first hit on a new
        /// object calls HitCount(id, 4), which sets the counter to 0 and the target to 3. The
        /// second, third and fourth hits raise the counter to 1, 2 and 3, and on the fourth hit
        /// release runs. Hitting a different object in between restarts the count.
        /// </summary>
        private void CalculateCount(UnityEngine.Object instance, Action release)
        {
            if (_objectUid == instance.GetInstanceID().ToString() && _hitCount < _needHitCount)
            {
                _hitCount++;
            }

            if (_objectUid == instance.GetInstanceID().ToString() && _hitCount >= _needHitCount)
            {
                release();
                // Clearing the target means a further hit on the same object starts a new four-hit
                // count.
                _objectUid = string.Empty;
            }
            else if (_objectUid != instance.GetInstanceID().ToString())
            {
                HitCount(instance.GetInstanceID().ToString(), 4);
            }
        }
        private void HitCount(string uid, int hitCount)
        {
            _objectUid = uid;
            _hitCount = 0;
            // The first hit is used up by this setup rather than by an increment, so the target is
            // one less than the number of hits required.
            _needHitCount = hitCount - 1;
        }
        /// <summary>
        /// Walks up the hierarchy to the transform whose parent is tagged BuildFoundation. The hit
        /// transform must have such an ancestor, because a null parent throws.
        /// </summary>
        private Transform GetParentObject(Transform child)
        {
            if (child.parent.CompareTag("BuildFoundation"))
            {
                return child;
            }
            else
            {
                var build = child;
                while (!build.parent.CompareTag("BuildFoundation"))
                {
                    build = build.parent;
                }
                return build;
            }
        }
    }
}
