/*
 * Script command that shows a named emotion effect for an id at a 2D position, with Ready calling
 * Scene.LoadAssetBundle.
 */
using System;
using System.Collections.Generic;
using Lorderix.StoryEmotionAnimations;
using UnityEngine;

namespace Lorderix.Scripts.Commands
{
    public class PlayEmotionEffect : Command
    {
        public PlayEmotionEffect(Dictionary<string, object> src)
        {
            this.Id = src.GetValue<string>("id");
            this.Effect = src.GetValue<string>("effect");
            var point = src.GetValue<Dictionary<string, object>>("position");
            // The position comes from a nested object, so {"x": 0.5, "y": 1} becomes Vector2(0.5,
            // 1).
            this.Position = new Vector2(point.GetValue<float>("x"), point.GetValue<float>("y"));
        }
        string Id { get; set; }
        string Effect { get; set; }
        Vector2 Position { get; set; }
        public override float LoadWeight { get { return 0; } }
        public override void Ready() { Scene.LoadAssetBundle(); }
        public override void Execute(IContext context, Action callback)
        {
            context.PlayEmotionEffect(this.Id, this.Effect, this.Position);
            // Completion runs right after the effect is started.
            callback();
        }
        public override bool BreakIfBuildingScene { get { return true; } }
    }
}
