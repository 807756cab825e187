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
			foreach (var v in Consume)
			{
				v.Item = db.Get(v.Thing);
			}

			foreach (var v in Result)
			{
				v.Item = db.Get(v.Thing);
			}
		}

		public bool SimpleCanCreate(Containers.Models.Cell[] cells){
			foreach(var item in Consume){
				var contain = cells.Any(f => {
					if(f == null || f.Thing == null){
						return false;
					}
					return f.Thing.Uid.Uid == item.Thing.Uid;
				});
				if(!contain){
					return false;
				}
			}

			return true;
		}

        public bool CanCreate(Containers.Models.Cell[] cells)
        {
		    Dictionary<string, int> it = new Dictionary<string, int>();
            foreach (var cell in cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }
               var thingId= cell.Thing.Uid.Uid;
               if(it.ContainsKey(thingId))
               {
                   it[thingId]+=cell.Quantity;
               }
               else
               {
                    it.Add(thingId,cell.Quantity);
               }
            }
            foreach (var v in Consume)
            {
                string idItem=v.Thing.Uid;
                if(it.ContainsKey(idItem))
                {
                    if (it[idItem] < v.Amount)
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
