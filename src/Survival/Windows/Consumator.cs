/*
 * Applies consumable items and removes or swaps them in the shared stack container. Apply accepts
 * only food and consumable kinds and fires the Consume signal. When the item's OnConsume.Remove is
 * set, each Consume overload then logs analytics and takes the item out, putting back one item of
 * its Replacement type if one is named.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Containers.Controllers;
using Containers.Models;
using Survival.Signals;
using Zenject;

namespace Survival.Windows
{
    public class Consumator
    {
        private readonly StackContainer _container;
        
        private readonly AnalyticsManager _analitics;

        private readonly Consume _consume;

        private readonly global::Statistics.Signals.StatisticsInc _statisticsInc;

        public Consumator(StackContainer container, AnalyticsManager analitics, Consume consume, global::Statistics.Signals.StatisticsInc statisticsInc)
        {
            _container = container;
            _analitics = analitics;
            _consume = consume;
            _statisticsInc = statisticsInc;
        }

        /// <summary>
        /// Null items are rejected.
        /// </summary>
        public bool Consumable(Things.Models.Item item)
        {
            return item != null && 
                   (item.Kind == Things.Enums.ThingClass.Food || item.Kind == Things.Enums.ThingClass.Consumable);
        }

        public void Consume(Cell cell)
        {
            var item = cell.Thing;
            // When Remove is false, the effect still fires but the item stays.
            if (Apply(item) && item.OnConsume.Remove)
            {
                _statisticsInc.Fire("item.use." + item.Uid.Uid);
                _analitics.Event("game.item.use", new Dictionary<string, object> { { item.Uid.ToString(), "1" } });
                
                // With a replacement, one unit leaves this cell and one replacement is put into
                // the container. Without one, the item is removed from the container by uid.
                if (!string.IsNullOrEmpty(item.OnConsume.Replacement))
                {
                    cell.Remove(1);
                    _container.Put(new Things.Models.ThingType(item.OnConsume.Replacement), 1);
                }
                else
                {
                    _container.Remove(item.Uid);
                }
            }
        }
        
        
        /// <summary>
        /// Unlike the cell overload, this one fires no statistics increment and always removes by
        /// uid from the container before adding any replacement.
        /// </summary>
        public void Consume(Things.Models.Item item)
        {
            if (Apply(item) && item.OnConsume.Remove)
            {
                _analitics.Event("game.item.use", new Dictionary<string, object> { { item.Uid.ToString(), "1" } });
                _container.Remove(item.Uid);
                if (!string.IsNullOrEmpty(item.OnConsume.Replacement))
                {
                    _container.Put(new Things.Models.ThingType(item.OnConsume.Replacement), 1);
                }
            }
        }

        private bool Apply(Things.Models.Item item)
        {
            if (!Consumable(item))
            {
                return false;
            }

            _consume.Fire(item);

            return true;
        }
    }
}
