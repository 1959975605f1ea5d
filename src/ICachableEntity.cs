using System;

namespace Lorderix
{
    /// <summary>
    /// An entity that Entity.ConvertTo keeps in EntityCache by type and id, and reuses while the
    /// record's updated_at is not newer.
    /// </summary>
    public interface ICachableEntity
    {
        int Id { get; }

        DateTime UpdatedAt { get; }
    }
}
