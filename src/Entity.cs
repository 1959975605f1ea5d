/*
 * Base for deserialized entities: converts parsed JSON objects, lists and dictionaries into typed
 * entities. Types implementing ICachableEntity are reused from EntityCache unless the incoming
 * data is newer. All list and dictionary converters go through ConvertTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix
{
	public abstract class Entity
	{
		public abstract void Initialize(Dictionary<string, object> data);

		public static T ConvertTo<T>(object obj) where T : Entity, new()
		{
			// A null JSON value gives default(T), which is null for these class types.
			if (obj == null)	{	return default(T);	}

			var data = (Dictionary<string, object>)obj;
			
			// エンティティがキャッシュによる再利用可能かどうかの判定
			var reusable = typeof(ICachableEntity).IsAssignableFrom(typeof(T));
			
			// 再利用可能なエンティティの場合、キャッシュ内にデータがあれば再利用する
			if (reusable) {
				var id = data.GetValue<int>("id");
				var entity = EntityCache.SharedInstance.TryGet<T>(id);
				if (entity != null) {
					var updateAt = data.GetValue<DateTime>("updated_at");
					// The cached instance is kept when its UpdatedAt is at or after the incoming
					// "updated_at". E.g. cached 10:00 and incoming 09:00 reuse it; incoming 11:00
					// builds a new entity.
					if ((entity as ICachableEntity).UpdatedAt >= updateAt) {
						return entity;
					}
				}
			}

			// 新規エンティティ生成
			var newEntity = new T();
			newEntity.Initialize(data);
			
			// 再利用可能なエンティティの場合、キャッシュに登録する
			if (reusable) {
				// Registering the fresh entity lets the next conversion of the same id reuse it.
				EntityCache.SharedInstance.Set((ICachableEntity)newEntity);
			}
			
			return newEntity;
		}

		public static List<T> ConvertToList<T>(List<object> list) where T : Entity, new()
		{
			// A null list gives an empty list, not null.
			if (list == null){ return new List<T>(); }
			return list.Select (a => ConvertTo<T> (a)).ToList ();
		}
		
		public static List<T> ConvertToList<T>(object list) where T : Entity, new()
		{
			// The cast throws when the object is not a List<object>.
			return ConvertToList<T>((List<object>)list);
		}
		
		public static Dictionary<string, T> ConvertToDictionary<T>(Dictionary<string, object> dictionary) where T : Entity, new()
		{
			if (dictionary == null) { return new Dictionary<string, T>(); }
			var newDictionary = new Dictionary<string, T>(dictionary.Count);
			foreach (var pair in dictionary) {
				newDictionary.Add (pair.Key, ConvertTo<T>(pair.Value));
			}
			return newDictionary;
		}
		
		public static Dictionary<string, T> ConvertToDictionary<T>(object dictionary) where T : Entity, new()
		{	
			// The cast throws when the object is not a Dictionary<string, object>.
			return ConvertToDictionary<T> ((Dictionary<string, object>)dictionary);
		}
	}
}
