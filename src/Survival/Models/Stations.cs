/*
 * ScriptableObject holding the Station definitions, with lookup by Uid and a pass that injects
 * item data into every recipe.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Stations", fileName = "Stations")]
    public class Stations : ScriptableObject
    {
        /// <summary>
        /// Lets data saved under the old field name _stations still load into List.
        /// </summary>
        [FormerlySerializedAs("_stations")]
        public List<Station> List;

        public Station Find(string station)
        {
            // Null when absent; throws if two stations share the uid.
            return List.SingleOrDefault(x => x.Uid == station);
        }

		public void Inject(Things.Models.Items db)
		{
			foreach (var station in List)
			{
				foreach (var recipe in station.Recipes)
				{
					recipe.Inject(db);
				}
			}
		}
    }
}
