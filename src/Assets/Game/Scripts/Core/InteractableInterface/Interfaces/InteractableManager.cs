/*
 * Drives step-by-step highlighting of UI components inside a tree of interactable windows. The
 * constructor builds a WindowData tree from the view's transform, with OnPress as the press
 * handler and Update as the window change handler, then subscribes to signals:
 * RegisterInteractable supplies step groups, UnregisterInteractable clears them,
 * UpdateInterfaceTree rebuilds the tree and UnLoadLevel disposes. Within each group, main steps
 * are walked in order by clicks while support steps stay highlighted alongside; _nowPath and
 * _nowComponentUid name the current target. Update asks the view to run UpdateState, which finds
 * the open window and selects or deselects components there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using InteractableInterface.View;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Quests;
using UnityEngine;

namespace InteractableInterface
{
    public class InteractableManager
    {
        private readonly ObserverManager _observerManager;
        private WindowData _windows;
        private InteractableView _view;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly UnregisterInteractable _unregisterInteractable;
        private readonly RegisterInteractable _registerInteractable;
        private readonly UnLoadLevel _onUnLoadLevel;
        /// <summary>
        /// Path segments of the window found open by the last UpdateState; PathEquals compares
        /// against them to decide whether a change is shown at once.
        /// </summary>
        private List<string> _windowsOpened = new List<string>();
        /// <summary>
        /// The registered step groups, or null when there are none; _now is the group currently
        /// being walked, taken from this list.
        /// </summary>
        private List<SelectSteps> _selectSteps;
        private SelectSteps _now;
        private string _nowPath;
        private string _nowComponentUid;
        private readonly char[] _separator = {'.'};
        private string _componentUidClicked { get => _observableComponentUidClicked.Value; set => _observableComponentUidClicked.SetValue(value); }
        /// <summary>
        /// Registered with the ObserverManager in the constructor.
        /// </summary>
        private readonly Observable<string> _observableComponentUidClicked = new Observable<string>("ComponentUidClicked", true);
        /// <summary>
        /// Window path mapped to the component uids currently requested for highlight;
        /// AddToWaitList keeps each list free of duplicates.
        /// </summary>
        private Dictionary<string, List<string>> _waitRegister = new Dictionary<string, List<string>>();

        public InteractableManager(ObserverManager observerManager, InteractableView view, UpdateInterfaceTree updateTree, UnregisterInteractable unregisterInteractable, RegisterInteractable registerInteractable, UnLoadLevel onUnLoadLevel)
        {
            _observerManager = observerManager;
            _view = view;
            _updateTree = updateTree;
            _unregisterInteractable = unregisterInteractable;
            _registerInteractable = registerInteractable;
            _onUnLoadLevel = onUnLoadLevel;
            
            _observerManager.RegisterObservable(_observableComponentUidClicked);
            // Init runs after every field is assigned, because it reads _view and subscribes to
            // the stored signals.
            Init();
        }

        private void Init()
        {
            // The root is built with an empty parent path, so its WindowPath is just its own
            // window uid.
            _windows = new WindowData(_view.transform, string.Empty, OnPress);
            _windows.Listen(Update);
            
            // Re-applies any entries already held in _waitRegister to the freshly built tree.
            foreach (var waits in _waitRegister)
            {
                foreach (var componentUid in waits.Value)
                {
                    AddComponent(waits.Key, componentUid);
                }
            }
            
            Listen();
            // An initial UpdateState brings the view in line with the tree straight away.
            Update();
        }

        public void Listen()
        {
            _updateTree.Listen(Refresh);
            _unregisterInteractable.Listen(DropSelectSteps);
            _registerInteractable.Listen(SetSelectSteps);
            _onUnLoadLevel.Listen(Dispose);
        }

        /// <summary>
        /// Undoes everything Listen added, including this handler on UnLoadLevel, and releases
        /// window and component listeners.
        /// </summary>
        public void Dispose()
        {
            _view.Unlisten();
            _windows.Unlisten();

            _updateTree.Unlisten(Refresh);
            _unregisterInteractable.Unlisten(DropSelectSteps);
            _registerInteractable.Unlisten(SetSelectSteps);
            _onUnLoadLevel.Unlisten(Dispose);
        }

        private void Refresh()
        {
            // Snapshot taken before WindowData.Refresh, because rebuilding clears every window's
            // queue; re-adding the snapshot below keeps highlights across the rebuild.
            var selectedUids = _windows.GetAllNeedSelect();
            _windows.Refresh();

            foreach (var selectedUid in selectedUids)
            {
                foreach (var selectComponent in selectedUid.ComponentUids)
                {
                    AddSelectComponent(selectedUid.WindowPath, selectComponent);
                }
            }
            Update();
        }

        private void DropSelectSteps()
        {
            // Highlights of the current group are removed before the groups are forgotten, so none
            // stay queued in the windows.
            UnregisterStep();
            _selectSteps = null;
        }
        
        private void SetSelectSteps(List<SelectSteps> steps)
        {
            // A null or empty list acts like an unregister; otherwise the first group starts at
            // once.
            if (steps != null && steps.Count > 0)
            {
                _selectSteps = steps;
                RegisterStep(steps[0]);                
            }
            else
            {
                DropSelectSteps();
            }
        }
        
        /// <summary>
        /// Queues every support step but only the first main step; later main steps are queued one
        /// at a time as clicks advance. With no main steps, _nowPath and _nowComponentUid keep
        /// their old values.
        /// </summary>
        private void RegisterStep(SelectSteps steps)
        {
            if (steps.SupportSteps != null)
            {
                foreach (var supportStep in steps.SupportSteps)
                {
                    AddSelectComponent(supportStep.Path, supportStep.ComponentUid);
                }
            }

            if (steps.MainSteps != null && steps.MainSteps.Count > 0)
            {
                AddSelectComponent(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
                SetNow(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
            }

            _now = steps;
        }

        /// <summary>
        /// Removes every support and main step of _now; WindowData ignores uids that are not
        /// queued, so main steps never reached are skipped there.
        /// </summary>
        private void UnregisterStep()
        {
            if (_now == null)
            {
                return;
            }
            if (_now.SupportSteps != null)
            {
                foreach (var supportStep in _now.SupportSteps)
                {
                    RemoveSelectComponent(supportStep.Path, supportStep.ComponentUid);
                }
            }

            if (_now.MainSteps != null)
            {
                foreach (var mainStep in _now.MainSteps)
                {
                    RemoveSelectComponent(mainStep.Path, mainStep.ComponentUid);
                }
            }

            _now = null;
        }

        private void Update()
        {
            _view.UpdateState(UpdateState);
        }

        private void OnPress(string path, string componentUid)
        {
            OnClickElement(path, componentUid);
        }

        #region Steps

        /// <summary>
        /// Ignores clicks when no groups are registered or no current target is set. A click on the
        /// current target advances it: to the next main step of _now, else to the next group, else
        /// every group is dropped. For main steps [A, B], clicking A makes B current, and clicking
        /// B moves on to the following group. A click anywhere else may jump to another step of the
        /// current group.
        /// </summary>
        private void OnClickElement(string path, string componetnUid)
        {
            if (_selectSteps == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(_nowPath) || string.IsNullOrEmpty(_nowComponentUid))
            {
                return;
            }
            
            if (_nowPath == path && _nowComponentUid == componetnUid)
            {
                // With MainSteps null this is -1, so the increment gives 0 and the comparison
                // against a count of 0 sends control to the next group.
                var currentIndex = _now.MainSteps?.FindIndex(f => f.Path == path && f.ComponentUid == componetnUid) ?? -1;

                if (++currentIndex < (_now.MainSteps?.Count ?? 0))
                {
                    // The old target is unqueued before the next one is queued, so only one main
                    // step is highlighted at a time.
                    RemoveSelectComponent(_nowPath, _nowComponentUid);
                    var step = _now.MainSteps[currentIndex];
                    AddSelectComponent(step.Path, step.ComponentUid);
                    SetNow(step.Path, step.ComponentUid);
                    Update();
                }
                else
                {
                    // Position of _now among the registered groups; the following group, if any,
                    // is registered after this group's highlights are cleared.
                    var currentStep = _selectSteps.IndexOf(_now);
                    
                    if (++currentStep < _selectSteps.Count)
                    {
                        UnregisterStep();
                        RegisterStep(_selectSteps[currentStep]);
                        Update();
                    }
                    else
                    {
                        // Past the last group, every highlight is cleared and the steps are
                        // forgotten.
                        DropSelectSteps();
                    }
                }
            }
            else // click   on other component
            {
                GoToStepByPath(path, componetnUid);
            }
        }

        /// <summary>
        /// Matches steps of the current group by window path only, taking the first match in list
        /// order, and tries main steps before support steps. A matching main step that already has
        /// the given uid leaves everything unchanged. UpdateState passes an empty uid, so that
        /// comparison fails and the current target moves to the step whose window has just opened.
        /// </summary>
        private void GoToStepByPath(string path, string componentUid)
        {
            if (_now == null)
            {
                return;
            }
            
            var indexMain = _now.MainSteps?.FindIndex(f => f.Path == path) ?? -1;

            if (indexMain != -1)
            {
                var step = _now.MainSteps[indexMain];

                if (step.Path == path && step.ComponentUid == componentUid)
                {
                    return;
                }

                SetMainStepByIndex(indexMain);
                return;
            }

            if (_now.SupportSteps == null)
            {
                return;
            }

            var indexSupport = _now.SupportSteps.FindIndex(f => f.Path == path);
            if (indexSupport == -1)
            {
                return;
            }

            SetSupportStepByIndex(indexSupport);
        }

        /// <summary>
        /// Moves the current target to a main step: the old target is unqueued, the new one is
        /// queued and made current, and the view updates; nothing happens if it is already current.
        /// </summary>
        private void SetMainStepByIndex(int index)
        {
            var step = _now.MainSteps[index];

            if (step.Path == _nowPath && step.ComponentUid == _nowComponentUid)
            {
                return;
            }

            RemoveSelectComponent(_nowPath, _nowComponentUid);
            AddSelectComponent(step.Path, step.ComponentUid);
            SetNow(step.Path, step.ComponentUid);
            Update();
        }

        /// <summary>
        /// Works like SetMainStepByIndex for a support step, except that the old target is only
        /// removed when one is set.
        /// </summary>
        private void SetSupportStepByIndex(int index)
        {
            var step = _now.SupportSteps[index];

            if (step.Path == _nowPath && step.ComponentUid == _nowComponentUid)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_nowPath))
            {
                RemoveSelectComponent(_nowPath, _nowComponentUid);
            }
            AddSelectComponent(step.Path, step.ComponentUid);
            SetNow(step.Path, step.ComponentUid);
            Update();
        }

        private void SetNow(string path, string componentUid)
        {
            _nowPath = path;
            _nowComponentUid = componentUid;
        }

        #endregion

        #region Windows

        /// <summary>
        /// Runs on each view update. It reads which component was highlighted in the window that
        /// was open last time, finds the window open now and records its path in _windowsOpened. If
        /// that window holds the current step, its first queued component is selected unless the
        /// old highlight already has the current uid; otherwise the old highlight is dropped and
        /// the current step jumps to a step in the newly opened window, if the group has one.
        /// </summary>
        private void UpdateState()
        {
            ComponentData opened = null;

            if (_windowsOpened.Count > 0)
            {
                // _windowsOpened still holds the previous path at this point, so this is the
                // window that was open before this update.
                var openedWindow = GetWindow(_windowsOpened.ToArray());

                opened = openedWindow.GetSelectedComponent();
                
                _windowsOpened.Clear();
            }

            var window = _windows;

            // GetSelectedWindow swaps window for an open descendant and reports whether it did;
            // window starts at the root, so it stays the root when nothing is open.
            while (GetSelectedWindow(ref window))
            {
                _windowsOpened.AddRange(GetPath(window.WindowPath));
            }

            if (_nowPath == window.WindowPath)
            {
                if (opened == null || opened.IComponent.ComponentUid != _nowComponentUid)
                {
                    // The first uid queued in this window, or null if nothing is queued or that
                    // uid has no component here.
                    var now = window.SelectComponent();
                    
                    if (now != null)
                    {
                        // The old highlight is cleared only when a replacement exists, so a null
                        // result leaves it in place.
                        if (opened != null)
                        {
                            Deselect(opened);
                        }
                        Select(now);   
                    }
                }
            }
            else
            {
                if (opened != null)
                {
                    Deselect(opened);    
                }

                GoToStepByPath(window.WindowPath, String.Empty);
            }
        }

        private void SelectDefault()
        {
            
        }
        
        #endregion

        #region Components

        private void Deselect(ComponentData component)
        {
            _view.Deselect(component);
        }

        private void Select(ComponentData component)
        {
            _view.Select(component);
        }

        /// <summary>
        /// Splits the dotted path and drops empty segments, so "A..B" gives [A, B], then returns
        /// the component's RectTransform, or null if the window has no such uid.
        /// </summary>
        public RectTransform GetComponentTransform(string windowsPath, string componentUid)
        {
            var splitedPath = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);

            var window = GetWindow(splitedPath);
            return window.GetComponent(componentUid);
        }

        /// <summary>
        /// Queues the uid in the target window, highlighting it at once if that window is open, and
        /// records it in _waitRegister even when the path resolves to no window.
        /// </summary>
        public void AddSelectComponent(string windowsPath, string componentUid)
        {
            AddComponent(windowsPath, componentUid);
            AddToWaitList(windowsPath, componentUid);
        }
        
        /// <summary>
        /// Returns false when the path resolves to no window. Selection happens at once only when
        /// the path equals the open window path; it then selects that window's first queued
        /// component, which may be an earlier uid rather than componentUid, and only if it differs
        /// from the one already selected.
        /// </summary>
        private bool AddComponent(string windowsPath, string componentUid)
        {
            var splitedPath = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);

            var window = GetWindow(splitedPath);

            if (window != null)
            {
                window.AddSelectedComponent(componentUid);
                
                if (PathEquals(splitedPath))
                {
                    var opened = window.GetSelectedComponent();
                    var now = window.SelectComponent();

                    if (now != null)
                    {
                        if (opened == null || opened.IComponent.ComponentUid != now.IComponent.ComponentUid)
                        {
                            Select(now);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unqueues the uid and drops it from _waitRegister; the path key remains even when its
        /// list becomes empty.
        /// </summary>
        public void RemoveSelectComponent(string windowsPath, string componentUid)
        {
            RemoveComponent(windowsPath, componentUid);
            RemoveAtWaitList(windowsPath, componentUid);
        }
        
        /// <summary>
        /// If the window is open, whichever component is highlighted there is deselected before the
        /// uid is unqueued, not only the one named. Returns false when no window matches.
        /// </summary>
        private bool RemoveComponent(string windowsPath, string componentUid)
        {
            var splitedPath = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);

            var window = GetWindow(splitedPath);

            if (window != null)
            {
                if (PathEquals(splitedPath))
                {
                    var opened = window.GetSelectedComponent();

                    if (opened != null)
                    {
                        Deselect(opened);
                    }
                }

                window.RemoveSelectedComponent(componentUid);

                return true;
            }

            return false;
        }

        #endregion

        private void AddToWaitList(string windowPath, string componentUId)
        {
            if (_waitRegister.ContainsKey(windowPath))
            {
                if (!_waitRegister[windowPath].Contains(componentUId))
                {
                    _waitRegister[windowPath].Add(componentUId);
                }
            }
            else
            {
                _waitRegister.Add(windowPath, new List<string>(){componentUId});
            }
        }
        
        private void RemoveAtWaitList(string windowPath, string componentUId)
        {
            if (_waitRegister.ContainsKey(windowPath))
            {
                _waitRegister[windowPath].Remove(componentUId);
            }
        }

        /// <summary>
        /// Walks the segments, looking each up among the child windows of the previous result and
        /// the first among the root's child windows; an empty array returns null.
        /// </summary>
        private WindowData GetWindow(string[] path)
        {
            WindowData window = null;
            
            for (int i = 0, count = path.Length; i < count; i++)
            {
                if (window == null)
                {
                    window = _windows.GetWindow(path[i]);
                }
                else
                {
                    window = window.GetWindow(path[i]);
                }
            }

            return window;
        }

        /// <summary>
        /// Returns true and replaces window with its open descendant, or returns false and leaves
        /// window unchanged.
        /// </summary>
        public bool GetSelectedWindow(ref WindowData window)
        {
            var selected = window.GetSelectedWindow();

            if (selected != null)
            {
                window = selected;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when path has the same segments in the same order as _windowsOpened; for example
        /// [A, B] matches [A, B] but not [A] or [B, A].
        /// </summary>
        private bool PathEquals(string[] path)
        {
            if (path.Length != _windowsOpened.Count)
            {
                return false;
            }

            return !_windowsOpened.Where((t, i) => path[i] != t).Any();
        }
        
        private string[] GetPath(string path)
        {
            return path.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// One snapshot entry from WindowData.GetAllNeedSelect: a window path with a copy of its queued
    /// uids, which Refresh uses to restore highlights.
    /// </summary>
    internal class Path
    {
        public string WindowPath;
        public List<string> ComponentUids;
    }
}
