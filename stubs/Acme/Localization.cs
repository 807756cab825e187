// Stand-in for the maker's localization (Acme.Localization): text tables read from Resources/Localization.json, a language switch firing OnLanguageChanged.
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Newtonsoft.Json;

namespace Acme.Localization.Enums
{
	public enum Language { English, Russian }
}

namespace Acme.Localization.Interfaces
{
	public interface ILocalizationLanguage
	{
		Language CurrentLanguage { get; set; }
		void NextLanguage();
	}
}

namespace Acme.Localization.Signals
{
	public static class LocalizationSignal
	{
		public class OnLanguageChanged : Zenject.Signal<OnLanguageChanged> { }
	}
}

namespace Acme.Localization.Controllers
{
	public class LocalizationManager : ILocalizationLanguage
	{
		private readonly LocalizationSignal.OnLanguageChanged _onChanged;
		private Dictionary<string, Dictionary<string, string>> _tables;
		private Language _language;

		public LocalizationManager(LocalizationSignal.OnLanguageChanged onChanged) => _onChanged = onChanged;

		public Language CurrentLanguage
		{
			get => _language;
			set
			{
				if (_language == value) return;
				_language = value;
				_onChanged.Fire();
			}
		}

		public void NextLanguage() => CurrentLanguage = (Language)(((int)_language + 1) % Enum.GetValues<Language>().Length);

		public string Get(string key) => Get("Common", key);

		public string Get(string table, string key)
		{
			if (_tables == null)
			{
				var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.json");
				_tables = File.Exists(path)
					? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
					: new Dictionary<string, Dictionary<string, string>>();
			}
			return key != null && _tables.TryGetValue(table, out var texts) && texts.TryGetValue(key, out var text) ? text : key;
		}
	}
}
