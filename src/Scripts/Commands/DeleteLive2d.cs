/*
 * Script command that removes a Live2D model by id through the context and completes at once; it
 * loads nothing in Ready.
 */
using System;
using System.Collections.Generic;

namespace Lorderix.Scripts.Commands
{
    public class DeleteLive2d : Command
    {
        public DeleteLive2d(Dictionary<string, object> src)
        {
            // Read from the "id" key and exposed publicly.
            this.Id = src.GetValue<string>("id");
        }
        public string Id { get; private set; }
        public override float LoadWeight { get { return 0; } }
        public override void Ready() { }
        public override void Execute(IContext context, Action callback)
        {
            context.DeleteLive2d(this.Id);
            callback();
        }
        public override bool BreakIfBuildingScene { get { return false; } }
    }
}
