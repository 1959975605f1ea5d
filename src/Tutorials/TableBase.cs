/*
 * Keeps an inspector-serializable list of key/value entries and converts it to a dictionary on the
 * first GetTable call. The dictionary is then cached, so later edits to the list do not reach it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Lorderix.Tutorials
{
	[Serializable]
	public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
	{
		[SerializeField]
		private List<Type> list;
		private Dictionary<TKey, TValue> table;

		public Dictionary<TKey, TValue> GetTable()
		{
			if (table == null)
			{
				table = ConvertListToDictionary(list);
			}
			return table;
		}

		public List<Type> GetList()
		{
			return list;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so every entry in the list needs a distinct
		/// key.
		/// </summary>
		private static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
		{
			var dictionary = new Dictionary<TKey, TValue>();
			foreach (var keyAndValue in list)
			{
				dictionary.Add(keyAndValue.Key, keyAndValue.Value);
			}
			return dictionary;
		}
	}

	[Serializable]
	public class KeyAndValue<TKey, TValue>
	{
		public TKey Key;
		public TValue Value;

		public KeyAndValue(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public KeyAndValue(KeyValuePair<TKey, TValue> pair)
		{
			Key = pair.Key;
			Value = pair.Value;
		}
	}
}
