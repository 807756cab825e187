/*
 * Throws a grappling hook from the hand, drags floating items onto it and reels it back toward the
 * camera. PressStart steps a state machine from None to Drop to Pull, and later presses turn on
 * reeling. In Drop, Press returns a throw force from the hold time; in Pull, it returns the
 * remaining distance as a fraction. Drop launches the hook with the charged force. Update moves it
 * with gravity, raycasts each frame's segment against _maskHit, reports Water or Item hits with
 * the flat distance to the camera, and collects overlapping items once the hook is no longer
 * flying. Take hides the hook, destroys the collected items and returns their uids.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Drawers {
    public class HookDrawer: MonoBehaviour {

        [Inject] private ArmsDrawer _armsDrawer;
        [Inject] private AddSpecialItem _getSpecial;
        
        [SerializeField] 
        private LineRenderer _line;
        [SerializeField]
        private float        _speed;
        [SerializeField]
        private float        _gravity;
        
        private Transform _camera;
        private Transform _hand;
        private Vector3   _velocity;
        private Vector3   _position;
        private Vector3   _previous;
        private RaycastHit _hit;
        [SerializeField]
        private LayerMask _mask;
        [SerializeField] 
        private LayerMask _maskHit;
        
        [Header("-----Drop Object Mesh-----")] 
        [SerializeField] 
        private MeshFilter _mesh;
        
        private bool      _flying;

        private Action<double> _onCollide;
        private Action         _onMiss;

        enum HookState {
            None,
            Drop,
            Pull,
        }

        private int _defaultLayer = 0;

        [SerializeField]
        private float _hookBackSpeed = 3;

        private float _pressTime;
        private float _force;
        private float _hookStartPullDist;
        private Vector2 _hookFlat;
        private Vector2 _cameraFlat;

        private HookState _state;
        private bool _pull;

        private readonly List <PickableComponent> _pickable= new List <PickableComponent>();
        
        private string _objectName;
        
        private void Start() {
            _hand = Object.FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
            _defaultLayer = LayerMask.NameToLayer("Default");
        }

        void Update() {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying) {
                _position +=  _velocity * Time.deltaTime;
                var change = _position - _previous;
                
                float mag = change.magnitude;
                change /= mag;

                if (mag > 0 && Physics.Raycast(_previous, change, out _hit, mag, _maskHit)) {
                    _flying = false;
                    _position = _hit.point;
                    transform.position = _hit.point;

                    if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item")) {
                        // Keeps only yaw and roll, so the hook levels out while HookMoveToCam
                        // reels it back.
                        _finalLook = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z); 
                        _onCollide(HookDistanceAtCamInV2());
                    }
                    else
                        _onMiss();
                }
                _previous = transform.position;
                transform.position = _position;
                _velocity.y -= _gravity * Time.deltaTime;
                if (mag > 0) transform.rotation = Quaternion.LookRotation(change);
                
            } else {
                // Items within one unit on _mask are reparented to the hook and slid to its origin
                // over 0.4 s. Every collider found here must carry both FloatingItemComponent and
                // PickableComponent.
                var colliders = Physics.OverlapSphere(transform.position, 1f, _mask);
                foreach (var collider in colliders) {
                    D.Log("Overlap", collider.name);
                    
                    collider.GetComponent<FloatingItemComponent>().IsFloating = false;
                    var pickable = collider.GetComponent<PickableComponent>();
                    pickable.Disable();
                    pickable.IsPickable = false;
                    collider.transform.SetParent(transform);
                    collider.transform.DOLocalMove(Vector3.zero, 0.4f);
                    _pickable.Add(pickable);
                }
            }

            if (_pull) {
                HookMoveToCam();
            }
        }

        Quaternion _finalLook = Quaternion.identity;
        private void HookMoveToCam() {
            // Eases toward _finalLook. At 60 fps the blend factor is 30/60 = 0.5 per frame.
            if (transform.rotation != _finalLook) {
                transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 30 * Time.deltaTime);
            }
            
            // Moves horizontally toward the camera while keeping the hook's height. Its speed is
            // _speed divided by _hookBackSpeed, so speed 15 with the default 3 gives 5 units per
            // second.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(_camera.position.x, transform.position.y, _camera.position.z), (_speed/_hookBackSpeed) * Time.deltaTime);
        }

        //Distance between hook and cam in V2
        private float HookDistanceAtCamInV2() {
            _hookFlat.Set(transform.position.x, transform.position.z);
            _cameraFlat.Set(_camera.position.x, _camera.position.z);

            // Measures horizontal distance only, so a hook 6 units below a camera that is 8 units
            // away horizontally gives 8.
            return Mathf.Clamp(Vector2.Distance(_hookFlat, _cameraFlat), 0, int.MaxValue);
        }

        public void Drop() {
            _line.positionCount = 2;
            
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // _force from the last Press scales launch speed: a half-second charge gives 0.5,
            // which is half of full speed along camera forward.
            _velocity = _speed * transform.TransformDirection(new Vector3(0, 0, 1f) * _force);
            _flying = true;
        }

        public string[] Take() {
            gameObject.SetActive(false);
            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);
            var uids = new List<string>();
            for (int i = 0; i < _pickable.Count; i++) {

                // Special items are announced through the AddSpecialItem signal instead of being
                // returned. Every collected object is destroyed either way.
                if (! _pickable[i].Special) {
                    uids.Add(_pickable[i].Uid);
                } else {
                    _getSpecial.Fire(_pickable[i].Uid);
                }
                
                Destroy(_pickable[i].gameObject);
            }
            
            _pickable.Clear();
            // Resets the state machine so the next PressStart begins a new throw.
            _state = HookState.None;
            return uids.ToArray();
        }

        public void Listen(Action<double> onCollide, Action onMiss) {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten() {
            _onCollide = null;
            _onMiss = null;
        }

        #region Control

        public bool Flying {
            get { return _flying; }
        }

        public void PressStart() {
            if (_state == HookState.None) {
                // Copies the drawn tool's mesh onto the thrown object, skipping the copy when the
                // tool name matches the last one. This step needs a drawn tool.
                SetDropObjectMesh();
                _state = HookState.Drop;
                _pressTime = Time.time;
            }
            else if (_state == HookState.Drop) {
                _state = HookState.Pull;
                // Records the landing distance as the baseline that Press divides by.
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else if (_state == HookState.Pull) {
                // The third and later presses only enable reeling, and StopPress turns it off.
                _pull = true;
            }
            
        }

        private void SetDropObjectMesh() {
            var tool = _armsDrawer.Current;
            if (_objectName == tool.name) return;
            var meshFilter = tool.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = meshFilter.mesh;
            _objectName = tool.name;
        }

        public float Press() {
            _force = 0;
            if (_state == HookState.Drop) {
                // Charge fraction over _actionTime (1 s): holding 0.3 s gives 0.3, and anything
                // past a second stays at 1.
                _force = Mathf.Clamp(( Time.time - _pressTime )/_actionTime, 0, 1);
            }
            else if (_state == HookState.Pull) {
                // Gives the remaining fraction of the starting horizontal distance, so 10 at the
                // start and 4 now gives 0.4. A zero baseline yields 0 instead of dividing by zero.
                _force = _hookStartPullDist == 0 ? 0 : (HookDistanceAtCamInV2() / _hookStartPullDist);
            }
            return _force;
        }

        private float _actionTime = 1f;
        
        public void Release() {
            
        }

        public void StopPress() {
            _pull = false;
        }
        
        /// <summary>
        /// Returns to None without clearing collected items, which only Take does.
        /// </summary>
        public void HookDefaulState() {
            _state = HookState.None;
            StopPress();
        }

        #endregion


    }
}
