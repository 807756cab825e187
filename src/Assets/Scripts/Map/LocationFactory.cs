/*
 * Resolves locations from the Zenject container by id and keeps each one it creates. GetLocations
 * returns that same live list, and a repeated id is added again.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class LocationFactory
    {
        private readonly DiContainer _container;
        private readonly List<ILocation> _locations = new List<ILocation>();

        [Inject]
        public LocationFactory(DiContainer container) => _container = container;

        public List<ILocation> GetLocations() => _locations;

        public ILocation Create(string uid)
        {
            var location = _container.ResolveId<ILocation>(uid);
            _locations.Add(location);
            return location;
        }
    }
}
