using System.Globalization;
using Plugin.SecureStorage;
using Plugin.SecureStorage.Abstractions;
using Plugin.Settings;
using Welsarex.Core;

namespace Finetuner.Services.LocalStorage
{
	/// <summary>
	/// Key-value storage over the platform's secure storage; Current/CurrentSecure give the app-wide
	/// regular settings and secure storage that Settings uses.
	/// </summary>
	public class LocalStorageService : Service, ILocalStorageService
	{
		private readonly ISecureStorage secureStorage;

		public LocalStorageService(ISecureStorage secureStorage)
		{
			this.secureStorage = secureStorage;
		}

		public static bool IsSecureStorageSupported => CrossSecureStorage.Current != null;

		public static bool IsRegularStorageSupported => CrossSettings.Current != null;

		/// <summary>
		/// This is created once, from CrossSecureStorage.Current, when the type is first used.
		/// </summary>
		public static ILocalStorageService CurrentSecure { get; } = new LocalStorageService(CrossSecureStorage.Current);

		public static Plugin.Settings.Abstractions.ISettings Current => CrossSettings.Current;

		/// <summary>
		/// The default is passed through to the secure storage itself.
		/// </summary>
		public string GetValueOrDefault(string key, string defaultValue) => secureStorage.GetValue(key, defaultValue);

		/// <summary>
		/// All values are stored as strings. A missing or unparsable value gives defaultValue.
		/// bool.TryParse ignores case, so "True" and "true" both read as true.
		/// </summary>
		public bool GetValueOrDefault(string key, bool defaultValue) =>
			bool.TryParse(secureStorage.GetValue(key), out var value) ? value : defaultValue;

		/// <summary>
		/// Reads and writes both use the invariant culture, so the device culture never changes the
		/// text. A value outside the int range gives defaultValue.
		/// </summary>
		public int GetValueOrDefault(string key, int defaultValue) =>
			int.TryParse(secureStorage.GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

		/// <summary>
		/// Returns the storage's own success flag.
		/// </summary>
		public bool AddOrUpdateValue(string key, string value) => secureStorage.SetValue(key, value);

		public bool AddOrUpdateValue(string key, bool value) => secureStorage.SetValue(key, value.ToString(CultureInfo.InvariantCulture));

		public bool AddOrUpdateValue(string key, int value) => secureStorage.SetValue(key, value.ToString(CultureInfo.InvariantCulture));

		public bool DeleteKey(string key) => secureStorage.DeleteKey(key);

		public bool HasKey(string key) => secureStorage.HasKey(key);
	}
}
