/*
 * Places, tracks, saves and removes built pieces. Each piece is a Section (grid cell, orientation,
 * element id) recorded in Building for occupancy queries, plus a prefab copy registered in
 * _instances under its uid. Load must run before Save writes anything, and it creates the parent
 * transform that new copies go under. Removing a piece cascades: every piece in its child slots is
 * rechecked with HasSupport and removed in turn when nothing supports it any more.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Construct.Intereface;
using Survival.Components;
using Survival.Controllers;
using Zenject;
using UnityEngine;

namespace Construct.Model
{
    public class Builder
    {
        /// <summary>
        /// Tag given to every placed copy.
        /// </summary>
        private const string _builTag = "Build";
        /// <summary>
        /// Layer index assigned to copies that carry a UIStationComponent.
        /// </summary>
        private const int _layerStation = 19;
        private readonly Building _building;
        private readonly Constructions _constructions;
        private readonly DiContainer _diContainer;
        private readonly StationManager _stationManager;
        private readonly Coordinates _coordinates;
        private readonly Survival.Models.Stations _stations;
        private readonly IDataService _dataService;
        /// <summary>
        /// Live placed copies keyed by uid; Create, Save, IsBuilt, Find and RemoveObject read this
        /// map, and RemoveObject is the only path that drops entries.
        /// </summary>
        private readonly Dictionary<string, ConstructionInstance> _instances = new Dictionary<string, ConstructionInstance>();

        private Transform _container;
        /// <summary>
        /// Set by Load; until then Save writes nothing, so saving before loading cannot replace
        /// stored data with an empty list.
        /// </summary>
        private bool _loaded;

        public Builder(Building building, IDataService dataService, Constructions constructions, DiContainer diContainer, StationManager stationManager, Coordinates coordinates, Survival.Models.Stations stations)
        {
            _building = building;
            _dataService = dataService;
            _constructions = constructions;
            _diContainer = diContainer;
            _stationManager = stationManager;
            _coordinates = coordinates;
            _stations = stations;
        }

        /// <summary>
        /// Returns null when the slot is taken or below ground level (see Building.IsEmpty);
        /// otherwise builds a Section at the grid cell of localPosition, keeping the world position
        /// and rotation for the prefab copy.
        /// </summary>
        public ConstructionInstance Create(Construction construction, Air placement, Vector3 position, Vector3 localPosition, Quaternion rotation)
        {
            if (!_building.IsEmpty(localPosition, placement))
            {
                return null;
            }

            var grid = _coordinates.ToGrid(localPosition);
            var section = new Section(grid, placement, construction.Uid, position, rotation);
            return Create(section, construction);
        }

        /// <summary>
        /// Shared by fresh placement and by Load. Saved sections keep their uid, so the loop draws
        /// new GUIDs until the uid is not already a key in _instances.
        /// </summary>
        public ConstructionInstance Create(Section section, Construction construction)
        {
            if (section == null)
            {
                throw new NullReferenceException("Can't add null section construction: " + construction.Uid);
            }

            while (_instances.ContainsKey(section.Uid))
            {
                section.GenerateGuid();
            }

            _building.Add(section);
            return Instantiate(section, construction);
        }

        /// <summary>
        /// Spawns the prefab at the section's position, turned by its Angle around Y, under
        /// _container as set by CreateParent, then injects it and gives station copies a per-copy
        /// uid.
        /// </summary>
        private ConstructionInstance Instantiate(Section section, Construction construction)
        {
            var gameObject = UnityEngine.Object.Instantiate(construction.Prefab,
                section.Position,
                Quaternion.Euler(0, section.Angle, 0), _container);
            var instance = gameObject.AddComponent<ConstructionInstance>().Set(section);
            // Injection runs after AddComponent so the new ConstructionInstance is injected along
            // with the prefab's own components.
            _diContainer.InjectGameObject(gameObject);
            instance.tag = _builTag;

            var station = instance.GetComponent<UIStationComponent>();
            if (station != null)
            {
                instance.gameObject.layer = _layerStation;
                // Appending the section uid keeps copies of one station prefab distinct, e.g.
                // station Uid "Furnace" and section uid "3f2a" give "Furnace.3f2a"; the collector
                // below reuses this id.
                var uid = station.Uid + "." + section.Uid;
                station.Uid = uid;
                _stationManager.InitializeStation(station);
                var collector = instance.GetComponent<CollectorController>();
                if (collector != null)
                {
                    collector.Uid = uid;
                }
                var christmastree = instance.GetComponent<ChristmasTreeView>();
                if (christmastree != null)
                {
                    // Calls Show(i) for each entry i of the first recipe's Consume list whose
                    // amount input cell i already holds, so input cell i is read as matching
                    // Consume entry i.
                    var basic = _stationManager.FindInstance(station.Uid);
                    for (int i = 0; i < basic.Recipes[0].Consume.Length; i++)
                    {
                        if (basic.StorageInput.Cells[i].Quantity >= basic.Recipes[0].Consume[i].Amount)
                        {
                            christmastree.Show(i);
                        }
                    }
                }
            }

            // Dictionary.Add throws if this uid is already a key.
            _instances.Add(instance.Uid, instance);
            return instance;
        }

        public bool IsBuilt(string uid)
        {
            // The uid must be recorded and the component still alive; Unity's bool conversion is
            // false for a destroyed object.
            return _instances.TryGetValue(uid, out var instance) && instance;
        }

        public void Save()
        {
            if (!_loaded)
            {
                return;
            }
            var json = new BuilderJson();
            foreach (var instance in _instances)
            {
                // ColliderBarrier pieces are kept out of the saved list, so Load never recreates
                // them.
                if (instance.Value.Element != "ColliderBarrier")
                {
                    json.Sections.Add(instance.Value.Section);
                }
            }

            _dataService.SetObject("Builder.Data", json);
        }

        /// <summary>
        /// Makes a new root on each call; Instantiate places copies under the latest one.
        /// </summary>
        public void CreateParent()
        {
            _container = new GameObject("Construction").transform;
            _container.tag = "BuildFoundation";
        }

        public void Load()
        {
            _loaded = true;
            CreateParent();
            // Nothing is created when no saved data exists.
            var data = _dataService.GetObject<BuilderJson>("Builder.Data");
            if (data != null)
            {
                _container.DestroyChildren();
                foreach (var record in data.Sections)
                {
                    // Element ids Wall, Fence and Foundation are mapped to WoodenWall, WoodenFence
                    // and WoodenFoundation before lookup; records whose id is not in the database
                    // are skipped without error.
                    switch (record.Element)
                    {
                        case "Wall": record.Element = "WoodenWall"; break;
                        case "Fence": record.Element = "WoodenFence"; break;
                        case "Foundation": record.Element = "WoodenFoundation"; break;
                    }
                    Construction construction;
                    if (_constructions.FindSafe(record.Element, out construction))
                    {
                        Create(record, construction);
                    }
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown uid. Each IDestroyable under the copy gets
        /// OnDestroyed first; the section leaves Building before RemoveChilds so the removed piece
        /// no longer counts as support when its children are rechecked, and unsupported children
        /// are removed through this same method, recursively.
        /// </summary>
        public void RemoveObject(string uid)
        {
            var construction = _instances[uid];
            var destroyables = construction.GetComponentsInChildren<IDestroyable>();
            foreach (var destroyable in destroyables)
            {
                destroyable.OnDestroyed();
            }
            _building.Remove(construction.Section);
            _instances.Remove(uid);
            construction.Destory();
            RemoveChilds(construction);
        }

        /// <summary>
        /// Scans sections whose orientation equals place and returns the position of the first with
        /// an empty child slot of orientation freePlace, or (0, 50, 0) when none has one. Find
        /// throws if a section's element is missing from the database.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air place, Air freePlace)
        {
            var sections = _building.GetSectionsByAir(place);
            foreach (var section in sections)
            {
                Section freeSection;
                var element = _constructions.Find(section.Element);
                var childs = GetChilds(section, element.SectionType);
                foreach (var child in childs)
                {
                    if (child.Orientation == freePlace && _building.IsEmpty(child, out freeSection))
                    {
                        return section.Position;
                    }
                }                
            }

            return new Vector3(0, 50, 0);
        }

        /// <summary>
        /// No child slots when the element's SectionType is not Ground, Wall or Center.
        /// </summary>
        private void RemoveChilds(ConstructionInstance construction)
        {
            var element = _constructions.Find(construction.Element);
            var childs = GetChilds(construction.Section, element.SectionType);
            if (childs != null)
            {
                foreach (var child in childs)
                {
                    TryRemoveChild(child);
                }
            }
        }

        /// <summary>
        /// An occupied slot whose piece fails HasSupport is removed, which cascades through
        /// RemoveObject.
        /// </summary>
        private void TryRemoveChild(SectionChild child)
        {
            Section section;
            if (!_building.IsEmpty(child, out section))
            {
                if(!HasSupport(section))
                {
                    RemoveObject(section.Uid);
                }
            }
        }

        /// <summary>
        /// Checks against the piece's own SupprotType; GetElement throws for an unknown element id.
        /// </summary>
        public bool HasSupport(Section section)
        {
            return HasSupport(section, GetElement(section.Element).SupprotType);
        }

        /// <summary>
        /// A piece is supported when one of its support slots holds a section whose child slots,
        /// taken for that section's own SupprotType, include this piece's exact cell and
        /// orientation; a support type without a slot list gives false.
        /// </summary>
        public bool HasSupport(Section section, SectionType supportType)
        {
            var has = false;
            var childs = GetSupportChilds(section, supportType);
            if (childs != null)
            {
                foreach (var child in childs)
                {
                    Section freeSection;
                    if (!_building.IsEmpty(child, out freeSection))
                    {
                        var grandChilds = GetChilds(freeSection, GetElement(freeSection.Element).SupprotType);
                        if (grandChilds != null)
                        {
                            foreach (var grandChild in grandChilds)
                            {
                                if (grandChild.CompareTo(section))
                                {
                                    has = true;
                                    break;
                                }
                            }
                        }
                        if (has)
                        {
                            break;
                        }
                    }
                }
            }

            return has;
        }

        /// <summary>
        /// Returns null for any SectionType other than Ground, Wall or Center.
        /// </summary>
        private SectionChild[] GetChilds(Section section, SectionType type)
        {
            SectionChild[] childs = null;
            switch (type)
            {
                case SectionType.Ground: childs = section.Ground(); break;
                case SectionType.Wall: childs = section.Wall(); break;
                case SectionType.Center: childs = section.Center(); break;
            }

            return childs;
        }

        /// <summary>
        /// Center maps to SupportBarrle; other types give null.
        /// </summary>
        private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
        {
            SectionChild[] childs = null;
            switch (supportType)
            {
                case SectionType.Ground: childs = section.SupportGround(); break;
                case SectionType.Wall: childs = section.SupportWall(); break;
                case SectionType.Center: childs = section.SupportBarrle(); break;
            }

            return childs;
        }

        private Construction GetElement(string uid)
        {
            return _constructions.Find(uid);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the uid is not recorded; IsBuilt is the non-throwing
        /// check.
        /// </summary>
        public ConstructionInstance Find(string uid)
        {
            return _instances[uid];
        }
    }
}
