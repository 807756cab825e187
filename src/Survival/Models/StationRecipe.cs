/*
 * Serializable recipe listing consumed and produced ingredients. Inject resolves each ingredient's
 * Item from the item database, and two checks test a cell array against the consumed list: one for
 * presence only and one for total amounts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using Things.Models;
using Containers.Models;

namespace Survival.Models
{
    [Serializable]
    public class StationRecipe
    {
        public int Duration = 120;
        public Ingredient[] Consume;
        public Ingredient[] Result;

		public void Inject(Things.Models.Items db){
			foreach (var ingredient in Consume)
			{
				ingredient.Item = db.Get(ingredient.Thing);
			}

			foreach (var ingredient in Result)
			{
				ingredient.Item = db.Get(ingredient.Thing);
			}
		}

		/// <summary>
		/// Amounts are ignored: one matching cell per consumed ingredient is enough, null or empty
		/// cells never match, and an empty Consume yields true.
		/// </summary>
		public bool SimpleCanCreate(Containers.Models.Cell[] cells){
			foreach(var item in Consume){
				var contain = cells.Any(cell => {
					if(cell == null || cell.Thing == null){
						return false;
					}
					return cell.Thing.Uid.Uid == item.Thing.Uid;
				});
				if(!contain){
					return false;
				}
			}

			return true;
		}

        /// <summary>
        /// Quantities are summed per thing across cells first: cells of 3 and 2 of one thing give
        /// 5, enough for an Amount of 4 but not of 6, and a missing thing fails at once.
        /// </summary>
        public bool CanCreate(Containers.Models.Cell[] cells)
        {
		    Dictionary<string, int> quantities = new Dictionary<string, int>();
            foreach (var cell in cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }
               var thingId= cell.Thing.Uid.Uid;
               if(quantities.ContainsKey(thingId))
               {
                   quantities[thingId]+=cell.Quantity;
               }
               else
               {
                    quantities.Add(thingId,cell.Quantity);
               }
            }
            foreach (var ingredient in Consume)
            {
                string idItem=ingredient.Thing.Uid;
                if(quantities.ContainsKey(idItem))
                {
                    if (quantities[idItem] < ingredient.Amount)
                    {
                        return false;
                    }
                }
                else{
                    return false;
                }
                
            }


            return true;
        }
    }
}
