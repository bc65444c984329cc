// Stand-in for Xamarin.Android's Java.Util.UUID: a 128-bit id parsed from and printed as
// "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" (lower case, as Java prints it).
using System;
using System.Globalization;

namespace Java.Util
{
	/// <summary>
	/// Only parsing, printing, comparison and equality are given here; Java's UUID also offers
	/// randomUUID, getters for the two halves, and version and variant queries, which this stub
	/// lacks.
	/// </summary>
	public sealed class UUID : IComparable<UUID>
	{
		readonly long m_mostSigBits;
		readonly long m_leastSigBits;

		public UUID(long mostSigBits, long leastSigBits)
		{
			m_mostSigBits = mostSigBits;
			m_leastSigBits = leastSigBits;
		}

		public static UUID FromString(string name)
		{
			string[] parts = (name ?? throw new ArgumentNullException(nameof(name))).Split('-');
			if (parts.Length != 5)
			{
				throw new ArgumentException("Invalid UUID string: " + name);
			}
			long[] p = new long[5];
			for (int i = 0; i < 5; i++)
			{
				p[i] = long.Parse(parts[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return new UUID((p[0] << 32) | ((p[1] & 0xFFFF) << 16) | (p[2] & 0xFFFF),
				((p[3] & 0xFFFF) << 48) | (p[4] & 0xFFFFFFFFFFFFL));
		}

		/// <summary>
		/// As Java: compares the two halves as signed numbers, most significant first.
		/// </summary>
		public int CompareTo(UUID other)
		{
			int res = m_mostSigBits.CompareTo(other.m_mostSigBits);
			return (res != 0) ? res : m_leastSigBits.CompareTo(other.m_leastSigBits);
		}

		public override bool Equals(object obj)
		{
			var other = obj as UUID;
			return other != null && other.m_mostSigBits == m_mostSigBits && other.m_leastSigBits == m_leastSigBits;
		}

		public override int GetHashCode()
		{
			return (m_mostSigBits ^ m_leastSigBits).GetHashCode();
		}

		public override string ToString()
		{
			ulong hi = (ulong)m_mostSigBits;
			ulong lo = (ulong)m_leastSigBits;
			return string.Format("{0:x8}-{1:x4}-{2:x4}-{3:x4}-{4:x12}",
				hi >> 32, (hi >> 16) & 0xFFFF, hi & 0xFFFF, lo >> 48, lo & 0xFFFFFFFFFFFFUL);
		}
	}
}
