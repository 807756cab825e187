/*
 * Resolves an item by uid, returning the Pickables entry and falling back to ContainerGenerator
 * only when that lookup yields null.
 */
using Survival.Models;

namespace Survival.Controllers
{
    using UnityEngine;

    public class PickablesManager
    {
        private readonly ContainerGenerator _generators;
        private readonly Pickables          _pickables;

        public PickablesManager(ContainerGenerator generators, Pickables pickables)
        {
            _generators = generators;
            _pickables  = pickables;
        }

        public IPickable Get(string uid)
        {
            return _pickables.Get(uid) ?? _generators.Get(uid);
        }
    }
}
