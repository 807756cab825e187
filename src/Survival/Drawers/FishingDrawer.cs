/*
 * Simulates a cast fishing float and draws the line from the rod to it. Drop launches the float
 * from the rod tag's position along the camera's forward direction. Each Update advances it by
 * velocity and gravity and raycasts the segment travelled since the last frame. It stops at the
 * first hit, calling onCollide for Water-tagged colliders and onMiss for anything else. Listen
 * must supply both callbacks before a cast lands.
 */
using System;
using Survival.Components.Tags;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Drawers {
    public class FishingDrawer: MonoBehaviour {
        [SerializeField] 
        private LineRenderer _line;
        [SerializeField]
        private float        _speed;
        [SerializeField]
        private float        _gravity;
        
        private Transform _camera;
        private Transform _startPosition;
        private Vector3   _velocity;
        private Vector3   _position;
        private Vector3   _previous;
        private RaycastHit _hit;
        private bool      _flying;

        private Action _onCollide;
        private Action _onMiss;
        
        private int _peckCount;
        
        private void Start() {
            _startPosition = Object.FindObjectOfType<FishingRodTag>().transform;
            _camera  = Camera.main.transform;
            // The float starts hidden and Drop reactivates it; the references above are cached
            // first.
            gameObject.SetActive(false);
        }

        void Update() {
            _line.SetPosition(0, _startPosition.position);
            _line.SetPosition(1, transform.position);

            if (_flying) {
                _position +=  _velocity * Time.deltaTime;
                var change = _position - _previous;
                float mag = change.magnitude;
                change /= mag;

                // Raycasting each frame's travel segment catches surfaces that a fast float would
                // otherwise pass through between frames.
                if (mag > 0 && Physics.Raycast(_previous, change, out _hit, mag)) {
                    _flying = false;
                    _position = _hit.point;
                    transform.position = _hit.point;

                    if (_hit.collider.CompareTag("Water"))
                        _onCollide();
                    else
                        _onMiss();
                }
                _previous = transform.position;
                transform.position = _position;
                _velocity.y -= _gravity * Time.deltaTime;
                transform.rotation = Quaternion.LookRotation(change);
            }
        }

        public void Drop() {
            _line.positionCount = 2;
            transform.position = _startPosition.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // Speed is scaled by half a unit along local forward, so a speed of 20 gives an
            // initial velocity of 10 units per second.
            _velocity = _speed * transform.TransformDirection(new Vector3(0, 0, 0.5f) );
            _flying = true;
        }

        public void Disable() {
            gameObject.SetActive(false);
            // Collapsing both line points to the origin hides the rendered line.
            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);
        }

        public void Listen(Action onCollide, Action onMiss) {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten() {
            _onCollide = null;
            _onMiss = null;
        }
    }
}
