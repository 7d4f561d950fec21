using System;

namespace BCSConnector
{
	/// <summary>
	/// Gives hashes that stay the same between runs, unlike String.GetHashCode.
	/// </summary>
	internal sealed class HashObjectData
	{
		#region Member Methods

		/// <summary>
		/// Computes the Fowler/Noll/Vo (FNV) 32-bit hash of a given string.
		/// </summary>
		/// <param name="s">Input string.</param>
		/// <returns>FNV-1 hash value.</returns>
		/// <remarks>
		/// String.GetHashCode is not guaranteed to be the same between .NET Framework versions. Use
		/// this algorithm instead where specific values are needed.
		/// </remarks>
		internal static UInt32 ComputeStringHash(String s)
		{
			// A null string keeps zero, so null cannot be told apart from any text that hashes to
			// zero.
			UInt32 hash = default(UInt32);

			// Handle null strings.

			if (s != null)
			{
				// FNV-1a order: each character is XORed in before the multiply, and the product
				// wraps modulo 2^32 without overflow checks.
				hash = 2166136261u;
				for (int i = 0; i < s.Length; i++)
					hash = (s[i] ^ hash) * 16777619u;
			}

			return hash;
		}
		#endregion
	}

}
///////////////////////////////////////////////////////////////////////

// EOF "ObjectHashing.cs"
