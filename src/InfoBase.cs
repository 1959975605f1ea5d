/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys through
 * GetValue into private-set properties, then calls the AfterInitialize hook with the same
 * dictionary.
 */
namespace Lorderix
{
public class InfoBase: Entity
{
    public InfoBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public string Title
    {
        get;
        private set;
    }
    /// <summary>
    /// Visible and the two timestamps DeletedAt and PublishedAt are stored as read; this class does
    /// not combine them into any single shown-or-hidden result.
    /// </summary>
    public bool Visible
    {
        get;
        private set;
    }
    /// <summary>
    /// A non-nullable DateTime: before Initialize it reads default(DateTime), and the class has no
    /// separate flag for whether a deletion time exists.
    /// </summary>
    public System.DateTime DeletedAt
    {
        get;
        private set;
    }
    public System.DateTime PublishedAt
    {
        get;
        private set;
    }
    public System.DateTime CreatedAt
    {
        get;
        private set;
    }
    public System.DateTime UpdatedAt
    {
        get;
        private set;
    }
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
        Id = dictionary.GetValue<int>("id");
        Title = dictionary.GetValue<string>("title");
        Visible = dictionary.GetValue<bool>("visible");
        DeletedAt = dictionary.GetValue<System.DateTime>("deleted_at");
        PublishedAt = dictionary.GetValue<System.DateTime>("published_at");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Mirrors the literals in Initialize, which does not read these constants; keep both in step.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Title = "title";
        public const string Visible = "visible";
        public const string DeletedAt = "deleted_at";
        public const string PublishedAt = "published_at";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
