/*
 * Provides general helpers: an emptiness test for strings, arrays and collections, lenient
 * string-to-number and string-to-date conversions, reflection lookup of action types in a
 * namespace, and conversion between month numbers and three-letter English month abbreviations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace EWatch.Utils
{
	public class Util
	{
		/// <summary>
		/// Checks run from most specific to most general. A plain IEnumerable is tested by starting
		/// enumeration and stopping at the first element, and any other non-null object counts as
		/// non-empty.
		/// </summary>
		public static bool IsNullOrEmpty(object obj)
		{
			if (obj == null)
				return true;
			Type type = obj.GetType();
			if (type == typeof(string))
				return (obj as string).Length == 0;
			if (type.IsArray)
				return (obj as Array).Length == 0;
			if (typeof(ICollection).IsAssignableFrom(type))
				return (obj as ICollection).Count == 0;
			if (typeof(IDictionary).IsAssignableFrom(type))
				return (obj as IDictionary).Count == 0;
			if (typeof(IEnumerable).IsAssignableFrom(type))
			{
				foreach (var entry in (obj as IEnumerable))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public static int? StringToInt(string value)
		{
			if (!Util.IsNullOrEmpty(value))
			{
				int nvalue = 0;
				// TryParse leaves 0 on failure, so a non-numeric string such as "abc" returns 0
				// rather than null; only null or "" gives null.
				int.TryParse(value, out nvalue);
				return nvalue;
			}
			return null;
		}

		public static DateTime? StringToDateTime(string value)
		{
			try
			{
				return DateTime.Parse(value);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static Type[] ListTypeInNameSpace(Assembly assembly, string nameSpaceName)
		{
			List<Type> list = new List<Type>();
			if (!Util.IsNullOrEmpty(assembly))
			{
				foreach (Type type in assembly.GetTypes())
				{
					// Keeps only direct subclasses of a class named BaseAction; deeper descendants
					// are skipped, as are types with no namespace or no base type (interfaces).
					if (nameSpaceName.Equals(type.Namespace) && type.BaseType != null && type.BaseType.Name.Equals("BaseAction"))
					{
						list.Add(type);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// The match is case-insensitive, so "oct" gives 10; an unknown string gives 0.
		/// </summary>
		public static int GetMonthFromString(string monthString)
		{
			string[] months = new string[12]{"Jan","Feb","Mar","Apr","May","Jun","Jul","Aug","Sep","Oct","Nov","Dec"};
			for (int i = 0; i < months.Length; i++)
			{
				if (String.Compare(months[i], monthString, true) == 0)
				{
					return i + 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Takes a 1-based month, so 1 gives "Jan", and anything outside 1 to 12 gives null.
		/// </summary>
		public static string GetMonthString(int month)
		{
			string[] months = new string[12] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
			month--;
			if (month >= 0 && month < months.Length)
			{
				return months[month];
			}
			return null;
		}
	}
}
