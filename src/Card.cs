/*
 * Card entity that derives display text from stored fields and builds the asset paths for every
 * card image variant. Each instance image method forwards this.Id to a static Get method, so
 * callers holding only an id can request the same asset. Web images are built with UrlUtil.Combine
 * from the web resource base URL, a variant folder, an evolved folder, a special folder and
 * "<id>.jpg". Bundle images use literal paths ending in ".png.unity3d". The two private helpers
 * map the flags to folder names and are shared by all the builders.
 */
using System;

namespace Lorderix
{
	using GameKit;
	using System.Text;
	using Lorderix.Cards;

	public class Card : CardBase, ICachableEntity
	{
		public string Name{
			get{
				// The optional sub name is prefixed in brackets, e.g. SubName "Summer" and
				// MainName "Aoi" give "[Summer]Aoi"; a null or empty sub name gives just the main
				// name.
				var sb = new StringBuilder();
				if(string.IsNullOrEmpty(this.SubName) == false){
					sb.AppendFormat("[{0}]",this.SubName);
				}
				sb.AppendFormat("{0}",this.MainName);
				return sb.ToString();
			}
		}

		public new string Description{
			get {
				// Hides the base description so callers get its text with escaped newline
				// sequences turned into real line breaks by SanitizedNewLineToNewLine.
				return base.Description.SanitizedNewLineToNewLine();
			}
		}
		public new YearType YearType{
			get {
				// The stored numeric id is cast directly to the enum, so an id with no matching
				// member still yields a YearType value.
				return (YearType)this.YearTypeId;
			}
		}

        public RareType RareType
        {
			get {
                // Cast without range checks, like YearType.
                return (RareType)this.RareTypeId;
			}
		}

		public string DefaultComment{
			get {
				// Each comment property reads one fixed key from CommentsMapBase: "default" here,
				// "evolved" and "usage_pt_max" below.
				return CommentsMapBase["default"].ToString();
			}
		}

		public string EvolvedComment{
			get {
				return CommentsMapBase["evolved"].ToString();
			}
		}

		public string UsagePtMaxComment{
			get {
				return CommentsMapBase["usage_pt_max"].ToString();
			}
		}

		#region acset
		/// <summary>
		/// 全サイズカード画像（フレームなし）を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset FullsizeNoFrameImageAsset(bool evolved, bool special){
			return GetFullsizeNoFrameImageAsset(this.Id,evolved,special);
		}
	
		public static Asset GetFullsizeNoFrameImageAsset(int id, bool evolved, bool special){
			// E.g. id 42, evolved true, special false gives the base URL joined with
			// "/images/card/fullsize/no_frame/", "evolved", "normal" and "42.jpg".
			return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(
				ServerConsts.WebResourceBaseURL,
				"/images/card/fullsize/no_frame/", 
				EvolvedFolder(evolved),
				SpecialFolder(special),
				(id.ToString() + ".jpg")));
		}
		
		/// <summary>
		/// 全サイズカード画像（フレームあり）を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset FullsizeFrameImageAsset(bool evolved, bool special){

			return GetFullsizeFrameImageAsset(this.Id,evolved,special);
		}

		public static Asset GetFullsizeFrameImageAsset(int id, bool evolved, bool special){
			return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(
				ServerConsts.WebResourceBaseURL,
				"/images/card/fullsize/frame/", 
				EvolvedFolder(evolved),
				SpecialFolder(special),
				(id.ToString() + ".jpg")));
		}

		/// <summary>
		/// ハーフカード画像（フレームあり）を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset HalfsizeFrameImageAsset(bool evolved, bool special){
			return GetHalfsizeFrameImageAsset(this.Id,evolved,special);
		}

		/// <summary>
		/// Special defaults to false here, so two-argument calls fetch the normal variant.
		/// </summary>
		public static Asset GetHalfsizeFrameImageAsset(int id, bool evolved, bool special = false)
		{
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, 
				                                                         "/images/card/halfsize/frame/", 
				                                                         EvolvedFolder (evolved), 
				                                                         SpecialFolder (special), 
				                                                         (id.ToString () + ".jpg")));
		}

		/// <summary>
		/// ハーフカード画像（フレームなし）を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public static Asset GetHalfsizeNoFrameImageAsset(int id, bool evolved, bool special)
		{
			return AssetManager.SharedInstance.GetAsset (UrlUtil.Combine (ServerConsts.WebResourceBaseURL, 
			                                                             "/images/card/halfsize/no_frame/", 
			                                                             EvolvedFolder (evolved), 
			                                                             SpecialFolder (special), 
			                                                             (id.ToString () + ".jpg")));
		}

		/// <summary>
		/// ブラーのPNG画像を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset BlurImageAsset(bool evolved, bool special){
			return GetBlurImageAsset(this.Id,evolved,special);
		}

		public static Asset GetBlurImageAsset(int id, bool evolved, bool special){
			// The blur variant is requested as a .jpg under the blur/no_frame folder, with the
			// same folder layout as the other web images.
			return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(
				ServerConsts.WebResourceBaseURL,
				"/images/card/blur/no_frame/",
				EvolvedFolder(evolved),
				SpecialFolder(special),
				(id.ToString() + ".jpg")));
		}
		#endregion // Assets
	
		
		#region Square
		/// <summary>
		/// 正方系・フレームつき画像を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset SquareFrameImageAsset(bool evolved, bool special){
			return GetSquareFrameImageAsset(this.Id,evolved,special);
		}

		/// <summary>
		/// Both flags default to false; e.g. id 7 with evolved true gives
		/// "image/card/square/frame/content/evolved/normal/7.png.unity3d".
		/// </summary>
		public static Asset GetSquareFrameImageAsset(int id,bool evolved = false, bool special = false)
		{
			return AssetManager.SharedInstance.GetAsset("image/card/square/frame/content/" + EvolvedFolder(evolved) + "/" + SpecialFolder(special) + "/" + id.ToString() + ".png.unity3d");
		}
		#endregion // Square

		#region Rect
		/// <summary>
		/// 縦長長方形・フレームつき画像を取得する
		/// </summary>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		/// <param name="special">If set to <c>true</c> special.</param>
		public Asset RectImageAsset(bool evolved, bool special){
			return GetRectImageAsset(this.Id,evolved,special);
		}

		public static Asset GetRectImageAsset(int id,bool evolved, bool special)
		{
			// Same layout as the square image, but under rect/frame without a content folder.
			return AssetManager.SharedInstance.GetAsset("image/card/rect/frame/" + EvolvedFolder(evolved) + "/" + SpecialFolder(special) + "/" +  id.ToString() + ".png.unity3d");
		}
		#endregion // Rect

		#region Transparent
		/// <summary>
		/// 全身立ち絵を取得する
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="evolved">If set to <c>true</c> evolved.</param>
		public static Asset GetTransparentImageAsset(int id, bool evolved = false)
		{
			// Takes no special flag; only the evolved folder varies, e.g. id 3 gives
			// "image/card/fullsize/transparent/default/3.png.unity3d".
			return AssetManager.SharedInstance.GetAsset("image/card/fullsize/transparent/" + EvolvedFolder(evolved) + "/" + id.ToString() + ".png.unity3d");
		}

		#endregion // Transparent

		#region Private Methods
		private static string EvolvedFolder (bool evolved)
		{
			// "evolved" or "default" becomes the evolved path segment.
			return evolved ? "evolved" : "default";
		}

		private static string SpecialFolder (bool special)
		{
			// "special" or "normal" becomes the special path segment.
			return special ? "special" : "normal";
		}
		#endregion // Private Methods

		#region ICachableEntity
		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
		#endregion // ICachableEntity

	}
}
