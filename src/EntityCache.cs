/*
 * Keeps loaded entities in memory, keyed by concrete type and id, so one id can hold different
 * entities of different types. Set overwrites any earlier entry under the same key, and Expire
 * drops all entries by swapping in a new dictionary.
 */
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
    public class EntityCache : SingletonInstance<EntityCache>
    {
        Dictionary<string,ICachableEntity> _dictionary = new Dictionary<string, ICachableEntity>();

        public void Set(ICachableEntity entity)
        {
            var key = GetCacheKey(entity.GetType() , entity.Id);
            _dictionary[key] = entity;
        }

        public T Get<T>(int id) where T:Entity,new()
        {
            var cache = TryGet<T>(id);
            return cache;
        }

        /// <summary>
        /// Returns null when no entry exists for typeof(T) and the id. Set keys by the runtime
        /// type, so an entity whose type derives from T is found only when T is that exact type.
        /// </summary>
        public T TryGet<T>(int id) where T : Entity, new()
        {
            var t = typeof(T);
            var key = GetCacheKey(t , id);
            ICachableEntity cache;
            if(_dictionary.TryGetValue(key , out cache))
            {
                return cache as T;
            }
            return null;
        }

        public void Expire()
        {
            _dictionary = new Dictionary<string, ICachableEntity>();
        }

        string GetCacheKey(Type type , int id)
        {
            // For example an entity of type Lorderix.QuestResult with id 12 is stored as
            // "Lorderix.QuestResult_12".
            return type.FullName + "_" + id.ToString();
        }
    }
}
