/*
 * Extends the achievement entity so that, after deserialization, its controller type name is
 * resolved into a runtime Type; an empty name leaves LinkSceneController null.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{	
	public class Achievement : AchievementBase
	{
		#region Deserialize
		public System.Type LinkSceneController { get; private set; }
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			base.AfterInitialize (dictionary);

			if (!string.IsNullOrEmpty (this.LinkSceneControllerName)) {
				this.LinkSceneController = System.Type.GetType (this.LinkSceneControllerName);
			}
		}
		#endregion // Deserialize
	}
}
