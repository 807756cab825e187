// Stand-in for the maker's cloud save (Acme.Cloud.DataService): a local JSON store, one file per key in UnityEngine.Player.SaveFolder.
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;

namespace Acme.Cloud.DataService.Interfaces
{
	public interface IDataService
	{
		T GetObject<T>(string key, T def = default);
		void SetObject<T>(string key, T value);
		int GetInt(string key, int def = 0);
		void SetInt(string key, int value);
		string GetString(string key);
		bool Has(string key);
		void Delete(string key);
		void Save();
	}
}

namespace Acme.Cloud.DataService
{
	public class LocalDataService : IDataService
	{
		private static string PathOf(string key) => Path.Combine(UnityEngine.Player.SaveFolder, key + ".json");

		public T GetObject<T>(string key, T def = default) =>
			Has(key) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(key)), UnityEngine.Serial.Settings) : def;

		public void SetObject<T>(string key, T value)
		{
			Directory.CreateDirectory(UnityEngine.Player.SaveFolder);
			File.WriteAllText(PathOf(key), JsonConvert.SerializeObject(value, UnityEngine.Serial.Settings));
		}

		public int GetInt(string key, int def = 0) => GetObject(key, def);

		public void SetInt(string key, int value) => SetObject(key, value);

		public string GetString(string key) => GetObject<string>(key);

		public bool Has(string key) => File.Exists(PathOf(key));

		public void Delete(string key)
		{
			if (Has(key)) File.Delete(PathOf(key));
		}

		public void Save() { }
	}
}
