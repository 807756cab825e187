/*
 * Builds a closed ring of at least 16 evenly spaced points in the XZ plane for callers to read by
 * index, and draws the ring as gizmos when enabled.
 */
using UnityEngine;

namespace Other
{
    [ExecuteInEditMode()]
    public class SharkWaypoints : MonoBehaviour
    {
        [SerializeField] private float _radius;
        [SerializeField] private int _length;
        [SerializeField] private bool _gizmos;
        private Vector3[] _points;

        public Vector3 GetPoint(int index)
        {
            return _points[index];
        }

        public int Length => _points.Length;

        /// <summary>
        /// ExecuteInEditMode makes Awake run in the editor too, so points exist for the gizmos.
        /// </summary>
        private void Awake()
        {
            SetSizeArea(_radius);
        }

        public void SetSizeArea(float radius)
        {
            // Raises a smaller _length to 16 and keeps the raised value: a setting of 10 becomes
            // 16, which gives 22.5-degree steps.
            _length = Mathf.Max(_length, 16);
            Create(radius, _length);
        }

        private void Create(float radius, int vertices)
        {
            _points = new Vector3[vertices];
            var angleStep = (2 * Mathf.PI) / vertices;
            for (var i = 0; i < vertices; i++)
            {
                var angle = angleStep * i;
                // X and Z are offsets from the object, while Y is the object's world height.
                _points[i] = new Vector3(Mathf.Cos(angle) * radius, transform.position.y, Mathf.Sin(angle) * radius);
            }
        }

        private void OnDrawGizmos()
        {
            if (!_gizmos)
                return;
            for (var i = 0; i < _points.Length; i++)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(_points[i] + transform.position, 0.25f);
                Gizmos.color = Color.green;
                var target = (i == _points.Length - 1) ? _points[0] : _points[i + 1];
                Gizmos.DrawLine(_points[i] + transform.position, target + transform.position);
            }
        }
    }
}
