/*
 * An activity whose IsActual returns false on every path. That check is used to hide the drawn
 * arms when the screen leaves Main or when the selection stops matching the thing last drawn.
 * Other activities call Draw to show a tool and Use to play its action with a callback.
 */
using System;
using Containers.Controllers;
using Containers.Models;
using Survival.Drawers;
using Survival.Windows;
using Things.Models;
using Things.Enums;

namespace Survival.Activities
{
    public class Arms : IActivity
    {
        private readonly ArmsDrawer _armsDrawer;
        private readonly StackContainer _container;
        private Cell _selected;
        public Arms(ArmsDrawer armsDrawer, StackContainer container)
        {
            _armsDrawer = armsDrawer;
            _container = container;
        }
        public string Icon => "function_icon_01";

        public int Priority => 9999;

        private ThingType _currentSelect;

        public void Draw(ThingType name, ThingUse use)
        {
            // The thing type is remembered so that IsActual can compare it with later selections.
            _currentSelect = name;
            switch (use)
            {
                // Hammer and MetalHammer are drawn by the name of their use, and every other thing
                // is drawn by the name of its type.
                case ThingUse.Hammer:
                    _armsDrawer.Draw(use, use.ToString());
                    break;
                case ThingUse.MetalHammer:
                    _armsDrawer.Draw(use, use.ToString());
                    break;
                default:
                    _armsDrawer.Draw(use, name.ToString());
                    break;    
            }
        }

        public void Disable()
        {
            _armsDrawer.Disable();
        }
        
        public void Use(ThingUse use, Action action)
        {
            _armsDrawer.Use(use, action);
        }
        
        public bool IsActual(ScreenState state)
        {
            if (ScreenState.Main == state)
            {
                if (_armsDrawer.IsDrawing)
                {
                    // While arms are drawn, they are hidden if the selected cell is empty or holds
                    // a different thing. When nothing is selected at all, they stay drawn.
                    _selected = _container.Selected();
                    if (_selected != null)
                    {
                        if (_selected.Thing == null || !_selected.Thing.Uid.Equals(_currentSelect))
                        {
                            _armsDrawer.Disable();
                        }
                    }
                }
                else
                {
                    // When the drawer reports it is not drawing, Disable is still called on every
                    // check.
                    _armsDrawer.Disable();
                }

                return false;
            }
            
            // Off the main screen, the arms are disabled once, only while a cell is cached, and
            // the cache is then cleared.
            if (_selected == null) return false;
                
            _selected = null;
            _armsDrawer.Disable();
            return false;
        }

        public void Act()
        {
        }
    }
}
