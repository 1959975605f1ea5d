using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// Structure
	/// </summary>
	public abstract class Structure : Entity
	{
		protected abstract void DoInitialize(Dictionary<string, object> dictionary);

		private static class ValueKey
		{
			/// <summary>
			/// The key spelling differs from the property name and must match the server field.
			/// </summary>
			public const string ViiewSessionStatus = "view_session_status";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Structure"/> class.
		/// </summary>
		protected Structure() {

		}

		/// <summary>
		/// View session status
		/// </summary>
		public ViewSessionStatus ViewSessionStatus { get; private set; }

		/// <summary>
		/// Initialize the specified dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public sealed override void Initialize(Dictionary<string, object> dictionary) {
			// The session status is read before DoInitialize, so subclasses can use
			// ViewSessionStatus inside it. Initialize is sealed to keep this order.
			ViewSessionStatus = ConvertTo<ViewSessionStatus>(dictionary.GetValue(ValueKey.ViiewSessionStatus));
			DoInitialize(dictionary);
		}
	}
}
