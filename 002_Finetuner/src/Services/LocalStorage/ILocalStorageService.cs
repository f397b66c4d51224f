/*
 * Key-value storage contract with string, bool and int overloads; each read takes a fallback
 * value, and writes and deletes report their outcome as a bool.
 */
using Welsarex.Core;

namespace Finetuner.Services.LocalStorage
{
	public interface ILocalStorageService : IService
	{
		string GetValueOrDefault(string key, string defaultValue);

		bool GetValueOrDefault(string key, bool defaultValue);

		int GetValueOrDefault(string key, int defaultValue);

		bool AddOrUpdateValue(string key, string value);

		bool AddOrUpdateValue(string key, bool value);

		bool AddOrUpdateValue(string key, int value);

		bool DeleteKey(string key);

		bool HasKey(string key);
	}
}
