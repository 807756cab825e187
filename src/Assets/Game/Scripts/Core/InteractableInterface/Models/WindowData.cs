/*
 * Mirrors a Unity transform hierarchy as a tree of interactable windows. Each window holds the
 * interactable components found beneath it and a queue of component uids waiting to be
 * highlighted. Refresh does the building: it drops old listeners and contents, reads the window on
 * the transform, derives a dotted WindowPath from the parent path and scans the children. The
 * query methods resolve nested windows by uid, pick the open branch through active windows and
 * look up components by uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
    public class WindowData
    {
        public IInteractableWindow Window;
        public string WindowPath;
        private Dictionary<string, WindowData> _windows = new Dictionary<string, WindowData>();
        private List<ComponentData> _components = new List<ComponentData>();
        private List<string> _componentsSelectedUid = new List<string>();
        private Transform _transform;
        private Action<string, string> _onPress;

        public WindowData(Transform thisTransform, string parentPath, Action<string, string> onPress)
        {
            _transform = thisTransform;
            _onPress = onPress;
            Refresh(thisTransform, parentPath, onPress);
        }

        /// <summary>
        /// A child with a window becomes a nested WindowData that scans its own subtree, so the
        /// scan stops there. Any other child is checked for a component and then searched further,
        /// which finds components nested under plain objects. Children are visited in sibling
        /// order.
        /// </summary>
        private void FindAllChild(Transform transform, Action<string, string> onPress)
        {
            var count = transform.childCount;
            for (var i = 0; i < count; i++)
            {
                var child = transform.GetChild(i);

                var iWindow = child.GetComponent<IInteractableWindow>();
                if (iWindow != null)
                {
                    try
                    {
                        // Dictionary.Add throws on a uid repeated among sibling windows; the catch
                        // rethrows with both uids in the message.
                        _windows.Add(iWindow.WindowUid, new WindowData(child, WindowPath, onPress));
                    }
                    catch (Exception)
                    {
                        throw new Exception($"[WindowData : {Window.WindowUid}] Can't dublicate window with uid: '{iWindow.WindowUid}'");
                    }
                }
                else
                {
                    var iComponent = child.GetComponent<IInteractableComponent>();

                    if (iComponent != null)
                    {
                        // The cast throws if the component's transform is not a RectTransform;
                        // each component receives this window's path.
                        _components.Add(new ComponentData(iComponent, (RectTransform) child, WindowPath, onPress));
                    }

                    FindAllChild(child, onPress);
                }
            }
        }

        /// <summary>
        /// Subscribes this window and every nested window to onUpdate; components were already
        /// subscribed when their ComponentData was built.
        /// </summary>
        public void Listen(Action onUpdate)
        {
            Window.Listen(onUpdate);
            foreach (var window in _windows)
            {
                window.Value.Listen(onUpdate);
            }
        }

        public void Unlisten()
        {
            // Window is still null when the constructor's first Refresh calls this, hence the
            // check.
            if (Window != null)
            {
                Window.Unlisten();
            }
            if(_windows.Count > 0)
            foreach (var window in _windows)
            {
                window.Value.Unlisten();
            }

            foreach (var comp in _components)
            {
                comp.IComponent.Unlisten();
            }
        }

        public WindowData GetWindow(string uid)
        {
            return _windows.ContainsKey(uid) ? _windows[uid] : null;
        }
        
        /// <summary>
        /// Queue order is kept, and a uid that is already queued is not added again.
        /// </summary>
        public void AddSelectedComponent(string componentUid)
        {
            if (_componentsSelectedUid.Contains(componentUid))
            {
                return;
            }
            
            _componentsSelectedUid.Add(componentUid);
        }

        public void RemoveSelectedComponent(string componentUid)
        {
            if (!_componentsSelectedUid.Contains(componentUid))
            {
                return;
            }

            _componentsSelectedUid.Remove(componentUid);
        }

        #region Get

        /// <summary>
        /// Only the first queued uid is considered: with a queue [x, y] where x has no component
        /// here, the result is null and y is not tried.
        /// </summary>
        public ComponentData SelectComponent()
        {
            var uid = _componentsSelectedUid.FirstOrDefault();

            if (String.IsNullOrEmpty(uid))
            {
                return null;
            }

            var count = _components.Count;
            for (var i = 0; i < count; i++)
            {
                if (_components[i].IComponent.ComponentUid == uid)
                {
                    return _components[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Lists this window's path with a copy of its queue, followed by all descendants depth
        /// first.
        /// </summary>
        internal List<Path> GetAllNeedSelect()
        {
            var list = new List<Path>();
            
            list.Add(new Path{ WindowPath = WindowPath, ComponentUids = new List<string>(_componentsSelectedUid) });

            foreach (var window in _windows.Values)
            {
                list.AddRange(window.GetAllNeedSelect());
            }

            return list;
        }

        /// <summary>
        /// The last component that reports IsSelected, or null.
        /// </summary>
        public ComponentData GetSelectedComponent()
        {
            return _components.LastOrDefault(f => f.IComponent.IsSelected);
        }

        /// <summary>
        /// For each active child window, takes its deepest open descendant or else the child
        /// itself. Among these it returns the last, in enumeration order, whose SelectComponent
        /// finds a component; failing that the last one; and null when no child is active.
        /// </summary>
        public WindowData GetSelectedWindow()
        {
            var openWindows = new List<WindowData>();

            foreach (var window in _windows.Values)
            {
                if (window.Window.IsActive)
                {
                    var selected = window.GetSelectedWindow();
                    if (selected != null)
                    {
                        openWindows.Add(selected);    
                    }
                    else
                    {
                        openWindows.Add(window);
                    }
                    
                }
            }

            if (openWindows.Count > 0)
            {
                var withSelectedComponent = openWindows.LastOrDefault(f => f.SelectComponent() != null);

                if (withSelectedComponent != null)
                {
                    return withSelectedComponent;
                }

                return openWindows[openWindows.Count - 1];
            }

            return null;
        }

        /// <summary>
        /// Rebuilds from the stored transform with an empty parent path, so WindowPath becomes the
        /// window's own uid, and every queued uid is cleared.
        /// </summary>
        internal void Refresh()
        {
            Refresh(_transform, string.Empty, _onPress);
        }

        private void Refresh(Transform thisTransform, string parentPath, Action<string, string> onPress)
        {
            Unlisten();
            Clear();
            
            Window = thisTransform.GetComponent<IInteractableWindow>();

            // A root window's path is its uid alone, while a nested one is parentPath.uid, for
            // example "Main" and then "Main.Shop".
            if (String.IsNullOrEmpty(parentPath))
            {
                WindowPath = Window.WindowUid;
            }
            else
            {
                WindowPath = parentPath+"."+Window.WindowUid;
            }

            FindAllChild(thisTransform, onPress);
        }

        private void Clear()
        {
            _windows.Clear();
            _components.Clear();
            _componentsSelectedUid.Clear();
        }

        /// <summary>
        /// Linear search by uid; returns null when no component matches.
        /// </summary>
        public RectTransform GetComponent(string componentUid)
        {
            var count = _components.Count;

            for (var i = 0; i < count; i++)
            {
                var component = _components[i];
                if (component.IComponent.ComponentUid == componentUid)
                {
                    return component.Transform;
                }
            }

            return null;
        }

        #endregion
    }
}
