/*
 * Response to updating the current tutorial id; it reads no fields of its own.
 */
using System.Collections.Generic;

namespace Lorderix.API.Tutorials
{
    public sealed class UpdateCurrentTutorialIdRespons : ServerResponse
    {
        public UpdateCurrentTutorialIdRespons() : base() { }

        protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
    }
}
