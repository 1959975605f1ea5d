/*
 * After initialization, parses each completed task id by turning it into text and then into an
 * int, so both boxed numbers and numeric strings work.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix
{
    public class UserClearedQuestStage : UserClearedQuestStageBase
    {
		#region Properties

	public List<int> CompletedTaskIds { get; private set; }

	#endregion

		#region Methods

	protected override void AfterInitialize (Dictionary<string, object> dictionary)
	{
	    CompletedTaskIds = CompletedTaskIdsBase.Select (x => int.Parse (x.ToString ())).ToList ();
	}

		#endregion
    }

}
