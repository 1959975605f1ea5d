/*
 * Base type for script commands, plus the factory that builds them from parsed dictionaries keyed
 * by their "command" string. Each subclass reads its fields in its constructor, may start loading
 * assets in Ready, and in Execute acts through the IContext and then signals the completion
 * action.
 */
using System;
using System.Collections.Generic;
using Lorderix.Scripts.Commands;

namespace Lorderix.Scripts
{
    public abstract class Command
    {
        /// <summary>
        /// The subclasses here return 0, or 0.4f for those that load an audio asset in Ready.
        /// </summary>
        public abstract float LoadWeight { get; }

        public abstract void Ready();
        /// <summary>
        /// Implementations must call completion, either directly or by handing it to the context;
        /// otherwise completion is never signalled.
        /// </summary>
        public abstract void Execute(IContext context, Action completion);
        public abstract bool BreakIfBuildingScene { get; }

        public static Command Create(Dictionary<string, object> src)
        {
            Command command = null;
            // Unrecognised names return null, and so does set_continuous_effect, which breaks with
            // command still null, so callers must handle a null command.
            switch (src.GetValue<string>("command"))
            {
                case "touch":
                    command = new Touch(src);
                    break;
                case "select":
                    command = new Select(src);
                    break;
                case "update_live2d":
                    command = new UpdateLive2d(src);
                    break;
                case "update_character":
                    command = new UpdateCharacter(src);
                    break;
                case "remove_character":
                    command = new RemoveCharacter(src);
                    break;
                case "delete_live2d":
                    command = new DeleteLive2d(src);
                    break;
                case "modify_status":
                    command = new ModifyStatus(src);
                    break;
                case "talk":
                    command = new Talk(src);
                    break;
                case "play_voice":
                    command = new PlayVoice(src);
                    break;
                case "play_sound":
                    command = new PlaySound(src);
                    break;
                case "play_bgm":
                    command = new PlayBGM(src);
                    break;
                case "set_still_image":
                    command = new SetStillImage(src);
                    break;
                case "remove_still_image":
                    command = new RemoveStillImage(src);
                    break;
                case "set_background":
                    command = new SetBackground(src);
                    break;
                case "quake":
                    command = new Quake(src);
                    break;
                case "play_emotion_effect":
                    command = new PlayEmotionEffect(src);
                    break;
                case "play_one_shot_effect":
                    command = new PlayOneShotEffect(src);
                    break;
                case "set_continuous_effect":
                    break;
                default:
                    return null;
            }
            return command;
        }
    }
}
