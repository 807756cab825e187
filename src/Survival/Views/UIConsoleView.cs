/*
 * Queues icon messages and shows them on a fixed set of screen points, moving reusable element
 * widgets from a start point to the first free point. Show merges entries that share an icon by
 * adding their counts, then restarts the display coroutine. Every 0.2 seconds the coroutine places
 * one queued entry, provided a free point and a free widget exist. When a widget hides, OnHide
 * frees its point and moves the widget from each following point into the gap. Call SetLable
 * first, since its text is the format string for every message shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Components;
using UnityEngine;

namespace Survival.Views
{
    public class UIConsoleView : AbstractPanel
    {
        [SerializeField] private Transform[] _points;

        [SerializeField] private List<UIConsoleElementComponent> _elements;

        [SerializeField] private Transform _startPoint;

        private List<Element> _list = new List<Element>();
        private List<Point> _pointsList = new List<Point>();

        private Coroutine _routine;
        private string _lable;

        /// <summary>
        /// Points keep their inspector order, and Index stores each point's position so OnHide can
        /// find the next point.
        /// </summary>
        private void Awake()
        {
            var index = 0;
            foreach (var point in _points)
            {
                _pointsList.Add(new Point()
                {
                    Index = index,
                    transform = point,
                });

                index++;
            }
        }

        public void SetLable(string lable)
        {
            _lable = lable;
        }

        public void Show(string icon, string message, int count)
        {
            // Entries still queued with the same icon are merged: Show("wood", m, 2) then
            // Show("wood", m, 3) before display leaves one entry with count 5. Entries already on
            // screen have left the list and are not merged.
            var element = _list.SingleOrDefault(f => f.Icon == icon);

            if (element != null)
            {
                element.Count += count;
            }
            else
            {
                _list.Add(new Element()
                {
                    Icon = icon,
                    Message = message,
                    Count = count
                });
            }

            // Restarting means the 0.2-second wait starts over on every call.
            if (_routine != null)
            {
                StopCoroutine(_routine);
            }

            _routine = StartCoroutine(ShowElements());
        }

        private IEnumerator ShowElements()
        {
            // The loop keeps waiting while entries remain, even when no point or widget is free,
            // and ends only once the queue is empty.
            while (_list.Count > 0)
            {
                yield return new WaitForSeconds(0.2f);

                var point = GetFreePoint();

                if (point != null)
                {
                    var freeElement = _elements.Find(f => f.IsFree);

                    if (freeElement != null)
                    {
                        var next = _list[0];
                        // _lable is a format string that receives the count as {0} and the message
                        // as {1}.
                        freeElement.Show(_startPoint.position, next.Icon, string.Format(_lable, next.Count, next.Message),
                            OnHide);
                        freeElement.Move(point.transform.position);
                        _list.RemoveAt(0);
                        point.Element = freeElement;
                    }
                }
            }

            _routine = null;
        }

        private void OnHide()
        {
            var index = 0;

            foreach (var point in _pointsList)
            {
                // Points holding a busy widget are skipped. Each free point pulls the widget from
                // the next point into itself, so a gap moves toward the end of the list.
                if (point.Element != null && !point.Element.IsFree) continue;

                point.Element = null;
                index = point.Index + 1;
                
                // The last point has no next point to pull from, so the method stops there.
                if (index == _pointsList.Count) return;
                
                var nextPoint = _pointsList[index];

                if (nextPoint.Element == null) continue;
                
                point.Element = nextPoint.Element;
                point.Element.Move(point.transform.position);
                nextPoint.Element = null;
            }
        }

        private Point GetFreePoint()
        {
            return _pointsList.Find(f => f.Element == null);
        }

        private class Element
        {
            public string Icon;
            public string Message;
            public int Count;
        }

        private class Point
        {
            public int Index;
            public Transform transform;
            public UIConsoleElementComponent Element;
        }
    }
}
