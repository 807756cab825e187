/*
 * Shows held tools in first-person arms and plays their animations. Start clones every tool mesh
 * from the injected ArmsData under the parent transform, hidden, and records its draw and use clip
 * names. Draw picks one by name and shows it, Use plays its use clip and runs a callback after a
 * delay, and Disable hides it. _nextTime blocks Use until the current clip has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Survival.Models;
using Things.Enums;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Drawers {
    public class ArmsDrawer: MonoBehaviour {

        public bool IsDrawing { get; private set; }

        public GameObject Current {
            get { return _current == null ? null : _current.ObjectMesh; }
        }

        [SerializeField]
        private Animation _animator;
        
        private float     _nextTime;
        
        [SerializeField]
        private Transform _parent;
        [Inject]
        private ArmsData _db;
        private ToolsSettings _current;
        private readonly List<ToolsSettings> _tools = new List<ToolsSettings>();

        private void Start() {
            IsDrawing = false;

            foreach (var tool in _db.List) {
                var go = Object.Instantiate(tool.MeshObject, _parent, false);
                go.SetActive(false);

                var settings = new ToolsSettings {
                    Name = tool.Name, 
                    ObjectMesh = go, 
                    Draw = tool.Draw, 
                    Use = tool.Use
                };
                
                _tools.Add(settings);
            }

            _animator.Play("Idle");
        }

        public void Disable() {
            IsDrawing = false;
            _animator.Play("Idle");

            if (_current != null) {
                _current.ObjectMesh.SetActive(false);
                _current = null;
            }
        }

        public void Draw(ThingUse use, string uid) {
            // Once a tool is drawn, further Draw calls are ignored until Disable resets IsDrawing.
            if (IsDrawing) return;
            
            foreach (var tool in _tools) {
                if (tool.Name == uid)
                    _current = tool;
            }

            if (_current == null)
                return;

            _current.ObjectMesh.SetActive(true);
            IsDrawing = true;
            // Use is blocked until the draw clip ends, so a 0.8 s clip drawn at t=10 allows Use
            // from t=10.8.
            _nextTime = Time.time + _animator[_current.Draw].length;
            _animator.Play(_current.Draw);
        }

        public void Use(ThingUse use, Action action) {
            if (Time.time < _nextTime) return;
            if (_current == null) return;

            _nextTime = Time.time + _animator[_current.Use].length;
            _animator.Play(_current.Use);

            // Spear and fishing rod fire the callback halfway through the clip and leave the mesh
            // shown. Hooks wait the full clip and then hide the mesh. All other tools wait the
            // full clip and keep it shown.
            if (use == ThingUse.Spear || use == ThingUse.FishingRod) 
                StartCoroutine(CompleteAction(action, _animator[_current.Use].length/2, true));
            
            else if (use == ThingUse.Hook || use == ThingUse.MetalHook)
                StartCoroutine(CompleteAction(action, _animator[_current.Use].length, false));
            else
                StartCoroutine(CompleteAction(action, _animator[_current.Use].length, true));
        }

        private IEnumerator CompleteAction(Action action, float time, bool enabled) {
            yield return new WaitForSeconds(time);
            
            // If Disable ran during the wait, the mesh change and the callback are both skipped.
            if (IsDrawing){
                _current.ObjectMesh.SetActive(enabled);
                action();
            }
        }
    }
}
