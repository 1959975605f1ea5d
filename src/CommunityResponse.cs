/*
 * Community response entity that reports removal status and maps its fields, including UserId as
 * author, onto ITalkResponse.
 */
using System;

namespace Lorderix
{
	public class CommunityResponse : CommunityResponseBase, ITalkResponse
	{
		public bool Removed {
			get {
				return this.RemoveTypeId != (int)ContentStatus.None;
			}
		}

		#region ITalkResponse
		/// <summary>
		/// A public member, so it also implicitly implements ITalkResponse.AuthorUserId using
		/// UserId.
		/// </summary>
		public string AuthorUserId {
			get {
				return this.UserId;
			}
		}

		string ITalkResponse.Id {
			get {
				return this.Id;
			}
		}

		int ITalkResponse.OrderNum {
			get {
				return this.OrderNum;
			}
		}

		int ITalkResponse.StampId {
			get {
				return this.StampId;
			}
		}

		int ITalkResponse.RemoveTypeId {
			get {
				return this.RemoveTypeId;
			}
		}

		DateTime ITalkResponse.UpdatedAt {
			get {
				return this.UpdatedAt;
			}
		}
		#endregion // ITalkResponse
	}
}
