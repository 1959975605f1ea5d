/*
 * Integer priority levels for clients: Normal is zero, and each lower level is one step more
 * negative.
 */
namespace GameKit
{
	public enum ClientPriority
	{
		Normal = 0,
		BelowNormal = -1,
		Lowest = -2,
	}
}
