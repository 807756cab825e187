/*
 * Runs a timed station recipe that places one randomly chosen result per completed cycle into
 * output cells, and also accepts items collected from outside into those cells. A caller advances
 * the recipe with Execute. Execute first asks CalculateSteps how many cycles the output can hold,
 * then turns elapsed time plus stored Progress into whole cycles and hands them to SetOutput.
 * Output cells are matched by item uid, falling back to the first empty cell. Recipe, Output and
 * Progress must be assigned before Execute or the timing properties are used, and each production
 * batch is reported as one analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;
using Survival.Widgets;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
    public class Collector : IManufacture
    {
        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress
        {
            get; set;
        }

        public Collector(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
            _random = new System.Random();
        }

        /// <summary>
        /// Time left in the current cycle: with Duration 10 and Progress 4 it is 6.
        /// </summary>
        public long Estimaged
        {
            get
            {
                return Duration - Progress.Value;
            }
        }

        public float Percentage
        {
            // Fraction of the cycle done; Progress 4 of Duration 10 gives 0.4.
            get { return (float)((double)Progress.Value / (double)Duration); }
        }

        public int Duration { get { return Recipe == null ? 0 : Recipe.Duration; } }

        /// <summary>
        /// Puts the collected item in the output cell that already holds its uid, or else in the
        /// first empty cell; when neither exists, the item is not stored. A cell with zero quantity
        /// receives the item itself through Put, while an occupied cell only has its count raised.
        /// </summary>
        public void OnCollect(Item item, int count)
        {
            Cell cell = GetOutputOrEmpty(item.Uid.Uid);
            if (cell != null)
            {
                if (cell.Quantity == 0)
                {
                    cell.Put(item, count);
                }
                else
                {
                    cell.SafeAdd(count);
                }
            }
        }

        /// <summary>
        /// Advances production by delta time units. Example with Duration 10, Progress 4 and room
        /// for 2 cycles: delta 30 reaches 3 cycles, so only 2 are produced, Progress resets to 0
        /// and 16 (20 minus 4) is returned. With room for 5 and delta 13, 1 cycle is produced,
        /// Progress becomes 17 % 10 = 7 and 3 is returned. When no cycle completes, delta is added
        /// to Progress and returned. When the output has no room (-1), delta is returned and
        /// Progress is left unchanged.
        /// </summary>
        public int Execute(int delta)
        {

            int steps = CalculateSteps();
            if (steps > -1)
            {
                // Whole cycles reached by adding delta to the stored progress; the long sum is
                // cast to int before dividing.
                int step = (int)(delta + Progress.Value) / Recipe.Duration;
                if (step >= steps)
                {
                    Produce(steps);
                    int result = ((steps * Recipe.Duration) - (int)Progress.Value);
                    Progress.Value = 0L;
                    return result;
                }
                else if (step > 0)
                {
                    Produce(step);
                    Progress.Value = (delta + Progress.Value) % (step * Recipe.Duration);
                    return ((step * Recipe.Duration) - (int)Progress.Value);
                }
                else
                {
                    Progress.Value += delta;
                }
            }
            return delta;
        }

        private void Produce(int count)
        {
            SetOutput(count);
        }

        /// <summary>
        /// Returns how many cycles the output cells can absorb, as the smallest count over all
        /// results. It returns -1 when some result has no matching or empty cell, or when one more
        /// batch would overflow its stack. Free space is divided by the batch size: stack 20,
        /// quantity 5 and amount 3 give 5.
        /// </summary>
        private int CalculateSteps()
        {
            int[] stepsPerResult = new int[Recipe.Result.Length];
            var empty = Output.Count(f => f.IsEmpty());
            for (int i = 0; i < Recipe.Result.Length; i++)
            {
                var ingr = Recipe.Result[i];
                Cell cell = GetOutputOrEmpty(ingr.Thing.Uid);
                if (cell == null)
                {
                    return -1;
                }

                var quantityIn = cell.Quantity + ingr.Amount;

                if (quantityIn > ingr.Item.StackSize)
                {
                    return -1;
                }

                var freeSpace = ingr.Item.StackSize - cell.Quantity;
                int res = freeSpace / ingr.Amount;
                // Each result that would land in an empty cell uses up one of the empty cells
                // counted above; once they run out, that result is limited to a single cycle
                // instead of being rejected.
                if (cell.IsEmpty() && --empty < 0)
                {
                    res = 1;
                }

                stepsPerResult[i] = res;
            }

            return stepsPerResult.Min();
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            return Recipe != null;
        }

        /// <summary>
        /// Adds count batches to the matching or empty cells, each batch an independent uniform
        /// random pick from Recipe.Result. It gathers numbered item/quantity pairs (item1,
        /// quantity1, ...) into a single analytics event; a count below 1 produces nothing and
        /// sends no event.
        /// </summary>
        private void SetOutput(int count)
        {
            if (count < 1)
            {
                return;
            }

            Dictionary<string, object> data = new Dictionary<string, object> { { "name", _name } };
            var i = 1;
            for (int j = 0; j < count; j++)
            {
                var index = _random.Next(0, Recipe.Result.Length);
                var ingr = Recipe.Result[index];
                Cell cell = GetOutputOrEmpty(ingr.Thing.Uid);
                var amount = ingr.Amount;

                if (cell.IsEmpty())
                {
                    cell.Set(ingr.Item, amount);
                }
                else
                {
                    cell.Add(amount);
                }

                data.Add("item" + i, ingr.Item.Uid.Uid);
                data.Add("quantity" + i++, amount.ToString());
            }

            _analitics.Event("game.craft.item.station", data);
        }

        /// <summary>
        /// Finds a non-empty output cell holding the given uid, without the empty-cell fallback of
        /// GetOutputOrEmpty.
        /// </summary>
        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault(f =>
            {
                if (f.IsEmpty())
                {
                    return false;
                }

                return f.Thing.Uid.Uid == uid;
            });
        }

        /// <summary>
        /// Prefers a non-empty cell with the same uid and only then the first empty cell, so
        /// existing stacks fill before new cells open; returns null when neither exists. Different
        /// uids with no match all receive the same first empty cell.
        /// </summary>
        private Cell GetOutputOrEmpty(string uid)
        {
            var needed = Output.FirstOrDefault(f =>
            {
                if (f.IsEmpty())
                {
                    return false;
                }

                return f.Thing.Uid.Uid == uid;
            });

            if (needed == null)
            {
                needed = Output.FirstOrDefault(f =>
                {
                    return f.IsEmpty();
                });
            }

            return needed;
        }

        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        /// <summary>
        /// Chooses which result each cycle yields in SetOutput.
        /// </summary>
        private readonly System.Random _random;
        private int _oldAmount;
    }
}
