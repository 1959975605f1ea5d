/*
 * Sets HasExpireAt when expire_at is present and non-null, then runs the base initializer; a
 * missing key and a null value both give false.
 */
using System.Collections.Generic;

namespace Lorderix
{
    public class UserItem : UserItemBase
    {

	public bool HasExpireAt
	{
	    get;
	    private set;
	}

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    HasExpireAt = dictionary.GetValue<object> ("expire_at", null) != null;

	    base.AfterInitialize (dictionary);
	}
    }

}
