using System;
using Xamarin.Forms;

namespace Finetuner.Services.DataStorage
{
	/// <summary>
	/// Interface for objects that could be storable in memory
	/// </summary>
	public interface IStorableObject
	{
		int CacheID { get; set; }

		/// <summary>
		/// Get-only: implementers derive the key and callers cannot assign it.
		/// </summary>
		String CacheKey { get; }

		DateTime ExpirationTime { get; set; }

        bool ToDelete { get; set; }
	}
}
