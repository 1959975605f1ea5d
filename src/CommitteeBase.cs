/*
 * Reads only the "id" key from a string-keyed dictionary into a private-set Id, then passes the
 * whole dictionary to the AfterInitialize hook, where a subclass can read anything else.
 */
namespace Lorderix
{
public class CommitteeBase: Entity
{
    public CommitteeBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
        Id = dictionary.GetValue<int>("id");
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    protected static class ValueKey
    {
        public const string Id = "id";
    }
}
}
