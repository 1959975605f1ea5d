using System;

namespace Lorderix
{
    /// <summary>
    /// One response in a chat or a community talk.
    /// </summary>
    public interface ITalkResponse
    {
        string Id { get; }
        int OrderNum { get; }
        string AuthorUserId { get; }
        int StampId { get; }
        int RemoveTypeId { get; }
        DateTime UpdatedAt { get; }
        bool Removed { get; }
    }
}
