/*
 * Keeps one UIMarkerPanel per Marker, keyed by Uid, and places each on screen. OnCreate and
 * OnRemove keep _markers and _objects in step, then request one end-of-frame UpdateInterfaceTree
 * fire. While the object is inactive, that request is parked in _updateTree and replayed from
 * Start or OnEnable. On every second call, LateUpdate shows or hides each marker by its distance
 * from the camera. DrawMarker then puts the marker at its projected point, or pins always-visible
 * markers behind the camera around the pointer.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Markers.Models;
using Survival;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;


namespace Markers
{
    public class UIHudMarkerView : AbstractPanel
    {
        [SerializeField] private UIMarkerPanel _marker;
        [Inject] private Movement _movement;
        [Inject] private UiPointer _uiPointer;
        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        private Transform _player;
        private Vector3 _lookDirection;
        private Vector3 _uiDirection;
        private Vector3 _screenPosition;
        private Vector3 _positionMax;
        private Vector3 _positionMin;
        private float _vectorLenght;
        private float _circleRad;
        private float _dot;
        private bool _update;
        private Camera _cam;
        private Dictionary<string, UIMarkerPanel> _objects = new Dictionary<string, UIMarkerPanel>();
        private List<Marker> _markers = new List<Marker>();
        private Coroutine _routineWaitUpdate;
        private bool _updateTree;

        private void Start()
        {
            _cam = Camera.main;
            _player = _cam.transform;

            // With the pointer at the screen centre, these bounds sit half a panel in from each
            // edge: centre (960, 540) and half 16 give Min (16, 16) and Max (1904, 1064).
            var half = _marker.Size / 2f;
            _positionMax = _uiPointer.UiPosition + new Vector3(_uiPointer.UiPosition.x - half,
                              _uiPointer.UiPosition.y - half);
            _positionMin = _uiPointer.UiPosition - new Vector3(_uiPointer.UiPosition.x - half,
                              _uiPointer.UiPosition.y - half);

            // Squared distance from the pointer to the Max corner, compared with squared lengths
            // in DrawMarker so no square root is needed there.
            _circleRad = (_positionMax - _uiPointer.UiPosition).sqrMagnitude;
            if (_updateTree)
            {
                UpdateTree();
                _updateTree = false;
            }
        }

        private void OnEnable()
        {
            if (_updateTree)
            {
                UpdateTree();
                _updateTree = false;
            }
        }

        private void OnDisable()
        {
            // A pending refresh coroutine stops when the object is deactivated, so the handle is
            // cleared and the refresh is requested again for the next enable.
            if (_routineWaitUpdate == null) return;
            _routineWaitUpdate = null;
            _updateTree = true;
        }

        public void OnCreate(Marker marker)
        {
            var panel = Instantiate(_marker, transform, false);
            var interactable = panel.transform.GetComponent<InteractableComponentMarker>();
            interactable.SetComponentUid(marker);
            panel.SetIcon(marker.Icon);
            if (marker.OnClick != null)
                panel.GetComponent<UISimpleButton>().Listen(marker.OnClick);
            // Dictionary.Add throws on a uid that is already present, so live markers need unique
            // uids.
            _objects.Add(marker.Uid, panel);
            _markers.Add(marker);
            if (gameObject.activeInHierarchy)
                UpdateTree();
            else
                _updateTree = true;
        }

        private void UpdateTree()
        {
            // Only one refresh is queued at a time; later changes in the same frame are covered by
            // it.
            if (_routineWaitUpdate == null)
                _routineWaitUpdate = StartCoroutine(UpdateInteractableTree());
        }

        public void OnRemove(Marker marker)
        {
            _markers.Remove(marker);
            _objects[marker.Uid].Destroy();
            _objects.Remove(marker.Uid);
            if (gameObject.activeInHierarchy)
                UpdateTree();
            else
                _updateTree = true;
        }

        private IEnumerator UpdateInteractableTree()
        {
            yield return new WaitForEndOfFrame();
            _updateInterfaceTree.Fire();
            _routineWaitUpdate = null;
        }

        public void LateUpdate()
        {
            // Toggling halves the work, because markers are only updated on alternate calls.
            _update = !_update;
            if (!_update) return;

            foreach (var marker in _markers)
            {
                var dittance = Vector3.Distance(_player.position, marker.Position);
                if (!marker.Less)
                {
                    if (dittance < marker.DrawDistance)
                        DisableMarker(marker.Uid);
                    else
                        DrawMarker(marker);
                }
                else
                {
                    if (dittance > marker.DrawDistance)
                        DisableMarker(marker.Uid);
                    else
                        DrawMarker(marker);
                }
            }
        }

        private void DisableMarker(string uid)
        {
            var target = _objects[uid];
            if (target.gameObject.activeSelf)
            {
                target.Deactivate();
            }
        }

        private void DrawMarker(Marker marker)
        {
            var target = _objects[marker.Uid];
            if (!target.gameObject.activeSelf)
            {
                target.Activate();
            }

            _screenPosition = _uiPointer.WorldToScreenPoint(marker.Position);
            _lookDirection = marker.Position - _player.transform.position;
            // A positive dot means the marker is in front of the camera; zero or less counts as
            // behind.
            _dot = Vector3.Dot(_player.forward, _lookDirection.normalized);
            if (_dot > 0f)
            {
                _objects[marker.Uid].Activate();
                _objects[marker.Uid].SetPosition(_screenPosition);
            }
            else if (_dot < 0f && marker.IsAlwaysVisible)
            {
                _uiDirection = _screenPosition -
                               _uiPointer.UiPosition;
                _uiDirection.z = 0; //убираем z координату
                // An offset shorter than the circle is stretched onto it: squared length 100
                // against _circleRad 10000 gives a factor of sqrt(100) = 10, so a 10-pixel offset
                // becomes 100 pixels. A zero or longer offset keeps factor 1.
                _vectorLenght = _uiDirection.sqrMagnitude > _circleRad || _uiDirection.sqrMagnitude == 0f
                    ? 1f
                    : Mathf.Sqrt(_circleRad /
                      _uiDirection.sqrMagnitude);
                // Subtracting puts the marker on the opposite side of the pointer from its
                // projected point, before it is clamped into the bounds.
                _screenPosition = _uiPointer.UiPosition - _uiDirection * _vectorLenght;
                _screenPosition = UiPointer.ClampVector(_screenPosition, _positionMin, _positionMax);
                _objects[marker.Uid].Activate();
                _objects[marker.Uid].SetPosition(_screenPosition);
            }
            else
            {
                // Markers behind the camera without IsAlwaysVisible are hidden.
                _objects[marker.Uid].Deactivate();
            }
        }
    }
}
