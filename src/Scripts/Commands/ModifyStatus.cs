/*
 * Script command that hands the map of status changes from "status_diff_map" to the context's
 * effect player.
 */
using System;
using System.Collections.Generic;

namespace Lorderix.Scripts.Commands
{
    public class ModifyStatus : Command
    {
        public ModifyStatus(Dictionary<string, object> src)
        {
            StatusDiffMap = src.GetValue<Dictionary<string, object>>("status_diff_map");
        }
        Dictionary<string, object> StatusDiffMap { get; set; }
        public override float LoadWeight { get { return 0; } }
        public override void Ready() { }
        public override void Execute(IContext context, Action callback)
        {
            // Completion is passed on rather than called here, so the script continues only when
            // the context calls it.
            context.PlayModifyStatusEffect(StatusDiffMap, callback);
        }
        public override bool BreakIfBuildingScene { get { return false; } }
    }
}
