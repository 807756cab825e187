/*
 * Tracks fuel held in one input cell plus the unburned remainder of the item currently burning,
 * and hands out heat on demand. Calorific gives the heat per item and stores it in CalloriesOld,
 * so the value survives once the cell has no thing. Amount sums whole items and the remainder.
 * Consume draws from the remainder first, then converts stacked items. Input, Callories and
 * CalloriesOld must be assigned before any member is used.
 */
using Containers.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Manufactures
{
    public class Heat
    {
        public LongEntry CalloriesOld;
        public LongEntry Callories;
        public Cell Input;

        public Heat()
        {
        }

        public int Amount
        {
            get
            {
                return Input.Quantity * Calorific + (int)Callories.Value;
            }
        }

        public float Percentage
        {
            get
            {
                var calorific = Calorific;
                if (calorific == 0)
                {
                    return 0;
                }

                // Share of the current item still unburned: remainder 5 with calorific 10 gives
                // 0.5.
                return (float)Callories.Value / (float)calorific;
            }
        }

        public int Calorific
        {
            get
            {
                if (Input.Thing == null)
                {
                    return (int)CalloriesOld.Value;
                }
                else if (Input.Thing.Calorific != CalloriesOld.Value)
                {
                    CalloriesOld.Value = Input.Thing.Calorific;
                }

                return Input.Thing.Calorific;
            }
        }

        /// <summary>
        /// Takes up to delta heat and returns how much was given. Example: calorific 10, 3 items,
        /// remainder 4 and delta 15 give a total of 34, leaving 19. That is stored as 1 item plus
        /// remainder 9, and 15 is returned. When the total is not above delta, the cell is reset,
        /// the remainder cleared and the whole total returned.
        /// </summary>
        public int Consume(int delta)
        {
            if (Callories.Value > delta)
            {
                Callories.Value -= delta;
                return delta;
            }
            else if (Calorific == 0)
            {
                int rest = (int)Callories.Value;
                Callories.Value = 0;
                return rest;
            }

            var calories = Amount;

            if (calories > delta)
            {
                var left = calories - delta;
                var perItem = Mathf.Max(Calorific, 1);

                if (left >= Calorific)
                {
                    Input.Set(Input.Thing, left / Calorific);

                    if (Input.Quantity == 0)
                    {
                        Input.Reset();
                    }
                }
                else
                {
                    Input.Reset();
                }

                Callories.Value = left % perItem;

                return delta;
            }

            Input.Reset();
            Callories.Value = 0;
            return calories;
        }
    }
}
