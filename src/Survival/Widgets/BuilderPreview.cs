/*
 * Places a construction preview at a given pose, tinted with either a right or a wrong material.
 * Right and Wrong get the preview object from the injected factory and pass it to Show. Show
 * activates this object and swaps in the preview mesh when it differs, parenting it at the local
 * origin and collecting the child renderers again. It then sets each collected renderer's material
 * and moves the root. Hide deactivates the root, and _isActive lets repeated calls skip SetActive.
 */
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class BuilderPreview : MonoBehaviour
    {
        [SerializeField] private Material _right;
        [SerializeField] private Material _wrong;

        [Inject] private PreviewFactory _factory;
        
        private MeshRenderer[] _renderer;

        private Transform _transform;
        private GameObject _mesh;

        private bool _isActive = true;

        private void Start()
        {
            _transform = GetComponent<Transform>();
        }

        public void Hide()
        {
            if (_isActive)
            {
                gameObject.SetActive(false);
                _isActive = false;
            }
        }

        public void Right(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_right, _factory.Get(construction), position, rotation);
        }

        public void Wrong(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_wrong, _factory.Get(construction), position, rotation);
        }

        private void Show(Material material, GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (!_isActive)
            {
                gameObject.SetActive(true);
                _isActive = true;
            }

            // Renderers are collected again only when the mesh changes. The old mesh is
            // deactivated but stays a child, and GetComponentsInChildren skips inactive objects by
            // default, so it is left out.
            if (_mesh != prefab)
            {
                if (_mesh != null)
                {
                    _mesh.SetActive(false);
                }

                _mesh = prefab;
                _mesh.SetActive(true);

                _mesh.transform.SetParent(_transform, false);
                _mesh.transform.localPosition = default;
                _mesh.transform.rotation = Quaternion.identity;
                
                _renderer = GetComponentsInChildren<MeshRenderer>();
            }

            foreach (var renderer in _renderer)
            {
                renderer.material = material;
            }


            _transform.SetPositionAndRotation(position, rotation);
        }
    }
}
