/*
 * Editor-made list of placements, each with a prefab uid, position, rotation and uniform scale,
 * bound into Zenject as a List<ObjectData>.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using UnityEngine.Serialization;

namespace ObjectSpawner
{
    [Serializable]
    public class ObjectData
    {
        public string Uid;
        public Vector3 Position;
        public Quaternion Rotation;
        public float Scale;
    }

    [CreateAssetMenu(menuName = "Tools/ObjectBase", fileName = "ObjectBase")]
    public class ObjectBase : ScriptableObjectInstaller
    {
        [SerializeField] private List<ObjectData> _base;

        public override void InstallBindings()
        {
            // Binds the list object itself, so every consumer gets the asset's own list.
            Container.BindInstance(_base);
        }

        public IEnumerator<ObjectData> GetCollection() => _base.GetEnumerator();
    }
}
