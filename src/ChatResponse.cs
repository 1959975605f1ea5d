/*
 * Chat response entity that reports removal status and exposes its fields through ITalkResponse,
 * so chat and community responses can be handled alike.
 */
using System;

namespace Lorderix
{
	public class ChatResponse : ChatResponseBase, ITalkResponse
	{
		public bool Removed {
			get {
				// Any removal type other than ContentStatus.None counts as removed.
				return this.RemoveTypeId != (int)ContentStatus.None;
			}
		}

		#region ITalkResponse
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

		string ITalkResponse.AuthorUserId {
			get {
				return this.AuthorUserId;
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
