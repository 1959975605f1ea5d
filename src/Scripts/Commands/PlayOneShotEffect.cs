/*
 * Script command that plays a one-shot effect through the context and completes right away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.Scripts.Commands
{
    public class PlayOneShotEffect : Command
    {
        public PlayOneShotEffect(Dictionary<string, object> src)
        {
            this.EffectName = src.GetValue<string>("id");
            // The whole source dictionary is kept so that the context can read any keys the effect
            // needs besides "id".
            Statement = src;
        }
        string EffectName { get; set; }
        Dictionary<string, object> Statement { get; set; }
        public override float LoadWeight { get { return 0; } }
        public override void Ready() { }
        public override void Execute(IContext context, Action callback)
        {
            context.PlayOneShotEffect(this.EffectName, this.Statement);
            callback();
        }
        public override bool BreakIfBuildingScene { get { return true; } }
    }
}
