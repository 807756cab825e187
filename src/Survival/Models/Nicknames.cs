/*
 * Hands out random names from a fixed pool without repeating any until every name has been given
 * once. Get draws an index, draws again while that index is already in _returned, then records it.
 * Once the history covers the whole pool, the next draw is accepted even if it repeats, and the
 * history restarts from that single index.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Survival.Models
{
	public class Nicknames
	{
		private string[] _list = {"Robin Gibbons","Alan Wacaster","Donovan Durrell","Sonny Findley","Arnoldo Jarrells","Percy Tidwell","Antonia Duhaime","Edgar Ewers","Huey Snelgrove","Hugo Suess","Buddy Stein","Kip Matamoros","Wm Rorie","Lemuel Villalpando","Edmundo Stinchcomb","Dino Londono","Carter Proudfoot","Felix Carnevale","Kirk Hellyer","Rocky Frison","Alfredo Utt","Jarred Britt","Troy Burchell","Theo Sorensen","Shayne Mangrum","Rolland Wynkoop","Noel Agbayani","Dave Redwood","Louis Viernes","Santo Baskin","Xavier Marsee","Hyman Ascher","Elisha Goodsell","Boyd Teske","Marcus Joslyn","Leopoldo Timpson","Hugh Krahn","Jed Banes","Felton Petrella","Milo Fowler","Kennith Creek","Ross Briley","Kyle Shuford","Howard Steiner","Jeff Ferdinand","Korey Nair","Neil Nalls","Ned Stockton","Cristopher Darcy","Pablo Tardy","Beau Surratt","Raymond Cummins","Ashley Mellen","Marcellus Gambrell","Marlon Lundell","Haywood Michener","Quincy Molter","Dirk Tieu","Zane Kaminsky","Hunter Miser","Josue Acevedo","Pasquale Bowes","Granville Krach","Chas Minjares","Rupert Hogsett","Miguel Cozad","Bob Coates","Dudley Vaz","Anton Gonce","Virgilio Wong","Roger Danks","Lamar Lounsbury","Drew Pisano","Percy Koening","Jared Tasker","Conrad Stem","Jude Magby","Joseph Faz","Austin Mcgray","Amos Brunton","Milan Gerardo","Homer Bessler","Donny Pilling","Terrell Ragsdale","Timmy Bratcher","Jessie Shevlin","Wallace Imhoff","Kelly Walford","Sidney Brawley","Ty Wertz","Herman Landis","Mark Picha","Odell Schendel","Rickie Yan","Chang Lisa","Edwardo Wommack","Rigoberto Jenner","Antonio Short","Armand Cicero","Jarvis Isaman","Davis Aguas","Wilbert Chow","Caitlin Francia","Edelmira Dix","Louanne Franzone","Shellie Fessler","Lanette Smartt","Digna Normandeau","Shira Corral","Lisha Arriaga","Stanton Collison","Valentine Whittenburg","Betsey Lehn","Letha Vega","Latrina Bross","Rose Onken","Cortez Guerin","Angele Whitcher","Cleo Delp","Rosario Fairweather","Pearlie Christiansen","Emile Tubb","Michale Lefort","Solomon Blanding","Zelma Grazier","Betty Ruf","Matt Raco","Lawerence Balderas","Carson Na","Elbert Norman","Meredith Kuester","Janise Baltazar","Riva Sutter","Blossom Calvillo","Miss Mahn","Francene Rohrbach","Rusty Kluth","Hae Emerson","Chanell Krupp","Viviana Lindholm","Nell Kosak","Colene Gajewski","Alisha Murr","Gemma Thakkar","Sylvie Heineman","Tilda Mcgeehan","Pedro Minear","Ethan Montalvan","Rosanna Grizzard","Kymberly Vangundy"};

		/// <summary>
		/// Indices given out in the current cycle; its count never exceeds the pool size, because
		/// it is cleared before an Add that would pass it.
		/// </summary>
		private List<int> _returned = new List<int>();

		public string Get()
		{
			int random;
			do
			{
				// The upper bound is a multiple of the pool size, so the remainder is spread
				// evenly over all indices; with 4 names, a draw of 37 gives index 1.
				random = Random.Range(0, _list.Length * 10) % _list.Length;
			}
			while (_returned.Contains(random) && _returned.Count < _list.Length);

			// With 3 names and history {0,1,2}, the loop above stops after one draw; the history
			// is then cleared and restarts holding only that index.
			if (_returned.Count >= _list.Length)
			{
				_returned.Clear();
			}
			_returned.Add(random);

			return _list[random];
		}
	}
}
