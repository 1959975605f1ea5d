/*
 * A present's destroy time is its UpdatedAt plus the server's present lifetime.
 */
using System;

namespace Lorderix
{
    public class UserPresent : UserPresentBase
    {
		#region Properties

	public DateTime WillDestroyTime
	{
	    get
	    {
		return UpdatedAt + ServerConsts.UserPresentTtl;
	    }
	}
		#endregion
    }

}
