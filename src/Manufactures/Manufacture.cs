/*
 * Runs one crafting station's recipe against its Input and Output cells over elapsed time. Execute
 * first asks CalculateSteps how many whole crafts the current stock and free output space allow.
 * It then adds elapsed time to the shared Progress counter, and each completed Recipe.Duration
 * becomes a call to Produce, which takes ingredients through RemoveInput and adds results through
 * SetOutput. Recipe, Input, Output and Progress are assigned from outside and must be set before
 * Execute runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
    public class Manufacture : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        /// <summary>
        /// Called once per result item, with the item uid and the quantity just added.
        /// </summary>
        private readonly Action<string, int> _onCraft;
        private int _oldAmount;

        public Manufacture(string name, AnalyticsManager analitics, Action<string, int> onCraft)
        {
            _name = name;
            _analitics = analitics;
            _onCraft = onCraft;
        }

        /// <summary>
        /// Time still needed for the current craft, in the same units as Duration.
        /// </summary>
        public long Estimaged => Duration - Progress.Value;

        public float Percentage => (float) ((double) Progress.Value / Duration);

        public int Duration => Recipe == null ? 0 : Recipe.Duration;

        public StationRecipe Recipe { get; set; }

        public Cell[] Input { get; set; }

        public Cell[] Output { get; set; }

        public LongEntry Progress { get; set; }

        private bool IsInputActual
        {
            get
            {
                // True only when every consumed ingredient has a stack holding at least one
                // craft's worth; RecipeIsActual relies on it.
                foreach (var cost in Recipe.Consume)
                {
                    var cell = GetInput(cost.Thing.Uid);
                    if (cell == null) return false;
                    if (cell.Quantity < cost.Amount) return false;
                }

                return true;
            }
        }

        private bool IsOtputFit
        {
            get
            {
                foreach (var result in Recipe.Result)
                {
                    var cell = GetOutput(result.Thing.Uid);
                    if (cell != null)
                        if (cell.Quantity + result.Amount > result.Item.StackSize)
                            return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns delta unchanged and leaves Progress alone when no craft is possible. Otherwise
        /// steps = (delta + Progress) / Duration. Example with Duration 10, Progress 4, delta 30
        /// and target 2: steps is 3, which is at least 2, so 2 crafts run, 20 - 4 = 16 is returned
        /// and Progress resets. With delta 17 and target 5: steps is 2, 2 crafts run, Progress
        /// becomes 21 % 20 = 1 and 19 is returned. Under one step, delta only accumulates.
        /// </summary>
        public int Execute(int delta)
        {
            var target = CalculateSteps();
            if (target > -1)
            {
                var steps = (int) (delta + Progress.Value) / Recipe.Duration;
                if (steps >= target) //Done all steps
                {
                    Produce(target);
                    var result = target * Recipe.Duration - (int) Progress.Value;
                    Progress.Value = 0;
                    return result;
                }

                if (steps > 0) // Done steps <= target
                {
                    Produce(steps);
                    Progress.Value = (delta + Progress.Value) % (steps * Recipe.Duration);
                    return steps * Recipe.Duration - (int) Progress.Value;
                }

                Progress.Value += delta;
            }

            return delta;
        }


        private void Produce(int count)
        {
            RemoveInput(count);
            SetOutput(count);
        }

        private bool IsActual()
        {
            return IsInputActual && IsOtputFit;
        }


        /// <summary>
        /// Gives -1 when an ingredient is missing or short, or when a result has no usable output
        /// cell or would overflow its stack. Otherwise it gives the smallest per-ingredient and
        /// per-result count. Example: 10 in stock at 3 per craft allows 3 crafts; a stack of 5 out
        /// of 20 at 4 per craft leaves room for 15 / 4 = 3, so 3 is returned.
        /// </summary>
        private int CalculateSteps()
        {
            var consumeCount = new int[Recipe.Consume.Length];
            var resultCount = new List<int>();
            // Counts free output cells; each result that lands in an empty cell uses one up, and
            // the check below fails once none remain.
            var empty = Output.Count(f => f.IsEmpty());
            for (var i = 0; i < Recipe.Consume.Length; i++) //consume
            {
                var ingredient = Recipe.Consume[i];
                var cell = GetInput(ingredient.Thing.Uid);
                if (cell == null) return -1;
                if (cell.Quantity < ingredient.Amount) return -1;
                consumeCount[i] = cell.Quantity / ingredient.Amount;
            }

            for (var i = 0; i < Recipe.Result.Length; i++) //result
            {
                var ingredient = Recipe.Result[i];
                var cell = GetOutputOrEmpty(ingredient.Thing.Uid);
                if (cell == null || cell.IsEmpty() && --empty < 0) return -1;
                var newAmount = cell.Quantity + ingredient.Amount;
                if (newAmount > ingredient.Item.StackSize) return -1;
                var fitSpace = ingredient.Item.StackSize - cell.Quantity;
                foreach (var steps in consumeCount)
                {
                    var value = Mathf.Min(steps, fitSpace / ingredient.Amount);
                    resultCount.Add(value);
                }
            }

            var maxConsume = consumeCount.Min();
            var maxResult = resultCount.Min();
            return Mathf.Min(maxConsume, maxResult);
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            return Recipe != null && IsInputActual;
        }

        private void SetOutput(int count)
        {
            // Zero crafts change no cells and send no callback or event.
            if (count < 1) return;


            var parameters = new Dictionary<string, object>
            {
                {"name", _name}
            };
            var index = 1;
            foreach (var ingredient in Recipe.Result)
            {
                var cell = GetOutputOrEmpty(ingredient.Thing.Uid);
                var value = count * ingredient.Amount;
                if (cell.IsEmpty())
                    cell.Set(ingredient.Item, value);
                else
                    cell.Add(value);

                // Keys are numbered per result (item1/quantity1, item2/quantity2), so one
                // analytics event describes the whole batch.
                parameters.Add("item" + index, ingredient.Item.Uid.Uid);
                parameters.Add("quantity" + index++, value.ToString());
                _onCraft.Invoke(ingredient.Item.Uid.Uid, value);
            }


            _analitics.Event("game.craft.item.station", parameters);
        }

        private void RemoveInput(int count)
        {
            foreach (var ingredient in Recipe.Consume)
            {
                var cell = GetInput(ingredient.Thing.Uid);
                if (cell == null) continue;
                cell?.Remove(count * ingredient.Amount);
            }
        }

        private Cell GetInput(string uid)
        {
            return Input.FirstOrDefault(f =>
            {
                if (f.IsEmpty()) return false;
                return f.Thing.Uid.Uid == uid;
            });
        }

        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault(f =>
            {
                if (f.IsEmpty()) return false;
                return f.Thing.Uid.Uid == uid;
            });
        }

        /// <summary>
        /// Prefers a non-empty cell already holding the uid, then the first empty cell; null when
        /// every cell holds other items.
        /// </summary>
        private Cell GetOutputOrEmpty(string uid)
        {
            var cell = Output.FirstOrDefault(f =>
            {
                if (f.IsEmpty()) return false;
                return f.Thing.Uid.Uid == uid;
            });
            if (cell == null)
            {
                cell = Output.FirstOrDefault(f => { return f.IsEmpty(); });
            }

            return cell;
        }
    }
}
