/*
 * Exposes the four card image variants for an album entry. Each variant is built by passing the
 * entry's CardId, Evolved and Special flags to the matching static Card lookup.
 */
using GameKit;

namespace Lorderix
{
    public class UserAlbum : UserAlbumBase
    {
	#region Properties

	public Asset HalfsizeFrameImageAsset
	{
	    get
	    {
		return Card.GetHalfsizeFrameImageAsset (CardId, Evolved, Special);
	    }
	}

	public Asset FullsizeFrameImageAsset
	{
	    get
	    {
		return Card.GetFullsizeFrameImageAsset (CardId, Evolved, Special);
	    }
	}

	public Asset FullsizeNoFrameImageAsset
	{
	    get
	    {
		return Card.GetFullsizeNoFrameImageAsset (CardId, Evolved, Special);
	    }
	}

	public Asset SquareFrameImageAsset
	{
	    get
	    {
		return Card.GetSquareFrameImageAsset (CardId, Evolved, Special);
	    }
	}

		#endregion
    }

}
