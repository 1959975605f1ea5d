/*
 * Gacha entity that derives display and availability flags from its cost settings and end date,
 * and builds its thumbnail, ticket, point and banner image paths. Whether the gacha has an end
 * date is decided once during deserialization and later controls EndedAtText. Ticket and point
 * images exist as bundle (no-frame) and web (frame) variants.
 */
namespace Lorderix
{
	using System.Collections.Generic;
	using GameKit;

	public class Gacha : GachaBase
	{	
		public bool LimitedPeriod{get; private set;}

		#region Deserialize
		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			// A gacha counts as limited only when "ended_at" is present and non-null in the raw
			// data, not from the parsed EndedAt. This runs before base initialization.
			this.LimitedPeriod = dictionary.GetValue<object>("ended_at", null) != null;
			base.AfterInitialize(dictionary);
			
		}
		#endregion // Deserialize
	

		public string EndedAtText{
			get {
				// Formats the end date with the ja-JP long date pattern ("D"); an unlimited gacha
				// gives null.
				if(this.LimitedPeriod) return EndedAt.ToString("D", new System.Globalization.CultureInfo("ja-JP"));
				return null;
			}
		}

		public new string TabName{
			get {
				// Slashes in the tab name become line breaks.
				return base.TabName.SlashToNewLine();
			}
		}

		public bool TicketOnly{
			get {
				// With no multi-draws allowed by cost, the gacha can only be drawn with tickets.
				return MaxMultiExecutableCountByCost == 0;
			}
		}

		public GachaCostType CostType{
			get{ return (GachaCostType)CostTypeId;}
		}

		/// <summary>
		/// Card lists are hidden for ticket-only gachas and for the FreeOne cost type; all others
		/// show them.
		/// </summary>
		public bool GachaCardsArePublic{
			get{
				if(TicketOnly) return false;
				if(CostType == GachaCostType.FreeOne) return false;
				return true;
			}
		}


	
		#region Thumbnail
		/// <summary>
		/// サムネイル画像を取得する
		/// </summary>
		/// <param name="imageAssetCode">Image asset code.</param>
		public static Asset GetThumbnailImageAsset(string imageAssetCode)
		{
			return AssetManager.SharedInstance.GetAsset ("image/gacha/thumbnail/" + imageAssetCode + ".png.unity3d");
		}
		#endregion // Thumbnail


		
		#region TicketNoFrame
		/// <summary>
		/// チケット画像を取得する
		/// </summary>
		/// <param name="id">Identifier.</param>
		public Asset TicketNoFrameImageAsset
		{
			get {
				return GetTicketNoFrameImageAsset(this.Id);
			}
		}

		public static Asset GetTicketNoFrameImageAsset(int id)
		{
			// E.g. id 9 gives "image/gacha/ticket/no_frame/content/9.png.unity3d".
			return AssetManager.SharedInstance.GetAsset ("image/gacha/ticket/no_frame/content/" + id +".png.unity3d");
		}
		#endregion // TicketNoFrame

		#region TicketFrame
		/// <summary>
		/// チケット画像を取得する
		/// </summary>
		/// <param name="id">Identifier.</param>
		public Asset TicketFrameImageAsset
		{
			get {
				return GetTicketFrameImageAsset(this.Id);
			}
		}

		public static Asset GetTicketFrameImageAsset(int id)
		{
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/gacha/ticket/frame/content/" , id.ToString () + ".jpg"));
		}
		#endregion // TicketFrame
		#region PtNoFrame
		/// <summary>
		/// Pt画像を取得する
		/// </summary>
		/// <param name="id">Identifier.</param>
		public Asset PtNoFrameImageAsset
		{
			get {
				return GetPtNoFrameImageAsset(this.Id);
			}
		}

		public static Asset GetPtNoFrameImageAsset(int id)
		{
			// The id is ignored; every gacha gets the same default point image.
			return AssetManager.SharedInstance.GetAsset ("image/gacha/pt/no_frame/content/default.png.unity3d");
		}
		#endregion // PtNoFrame

		#region PtFrame
		/// <summary>
		/// Pt画像を取得する
		/// </summary>
		public Asset PtFrameImageAsset
		{
			get {
				return GetPtFrameImageAsset(this.Id);
			}
		}

		public static Asset GetPtFrameImageAsset(int id)
		{
			// Also ignores the id and returns the shared default frame image.
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "/images/gacha/pt/frame/content/default.jpg"));
		}
		#endregion // PtFrame

		#region Banner
		/// <summary>
		/// バナー画像を取得する
		/// </summary>
		public Asset BannerImageAsset
		{
			get {
				// The id is concatenated into the path before combining, e.g.
				// "/images/gacha/banner/5.jpg".
				return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "/images/gacha/banner/" + this.Id.ToString() +".jpg"));
			}
		}
		#endregion // Banner
	}
}
