/*
 * Parses the outcome of a gacha execution from the server dictionary. The gacha result, the gacha
 * itself and the user modification are each converted from their own key. The three are then
 * combined into the controller parameter that drives the gacha animation, which is exposed next to
 * them.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.API.Gachas
{
	public sealed class ExecuteResponse : ServerResponse
	{
	    public Lorderix.Gachas.Result Result { get; private set; }
	    public Structures.ViewGacha Gacha { get; private set; }
	    public UserModification UserModification { get; private set; }
        public ControllerParameter GachaAnimationControllerParameter { get; private set; }

	    private static class ValueKey
	    {
	        public const string GachaResult = "gacha_result";
	        public const string UserModification = "user_modification";
	        public const string Gacha = "gacha";
	    }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            Result = Entity.ConvertTo<Lorderix.Gachas.Result>(dictionary.GetValue(ValueKey.GachaResult));
            Gacha = Entity.ConvertTo<Structures.ViewGacha>(dictionary.GetValue(ValueKey.Gacha));
            UserModification = Entity.ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));

            // This must run after the three conversions above because it reads Result, Gacha and
            // UserModification. Moving it earlier would call it on properties that are not yet
            // set.
            GachaAnimationControllerParameter = Result.GenerateGachaAnimationControllerParameter(Gacha, UserModification);
        }
    }
}
