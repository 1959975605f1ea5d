/*
 * Script command for one line of dialogue. The constructor turns the script's balloon and slide
 * strings into enums. Execute hands the speaker, text, enums and callback to the context, so the
 * script waits until the line is done.
 */
using System;
using System.Collections.Generic;

using GameKit;

namespace Lorderix.Scripts.Commands
{
    public class Talk : Command
    {
        public enum BalloonType
        {
            Default,
            Think,
            Shout,
        }

        public enum SlideAnimationType
        {
            None,
            In,
            Out,
        }

        /// <summary>
        /// Balloon accepts "think", "shout", "default", null or empty; slide accepts "slideIn" or
        /// "slideOut", and anything else means no slide.
        /// </summary>
        public Talk( string speaker, string text, string balloon, string slide )
        {
            Speaker = speaker;
            Text = text;

            if ( balloon == "think" )
            {
                Balloon = BalloonType.Think;
            }
            else if ( balloon == "shout" )
            {
                Balloon = BalloonType.Shout;
            }
            else if ( balloon == "default" || string.IsNullOrEmpty( balloon ) )
            {
                Balloon = BalloonType.Default;
            }
            else
            {
                // An unknown balloon string fails only in DEBUG builds, where Debug.Assert is
                // compiled in. Balloon then keeps the enum's zero value, Default.
                System.Diagnostics.Debug.Assert( false );
            }

            if ( slide == "slideIn" )
            {
                Slide = SlideAnimationType.In;
            }
            else if ( slide == "slideOut" )
            {
                Slide = SlideAnimationType.Out;
            }
            else
            {
                // Null, empty and unknown values all map to None; no assert is raised for slide.
                Slide = SlideAnimationType.None;
            }
        }

        /// <summary>
        /// Reads the four keys and delegates to the string constructor, so both ways of building a
        /// Talk share one mapping.
        /// </summary>
        public Talk( Dictionary<string, object> src )
            : this( src.GetValue<string>( "speaker" ), src.GetValue<string>( "text" ), src.GetValue<string>( "balloon" ), src.GetValue<string>( "slide" ) )
        {

        }

        public string Text { get; private set; }

        public string Speaker { get; private set; }

        public BalloonType Balloon { get; private set; }

        public SlideAnimationType Slide { get; private set; }

        public override float LoadWeight
        {
            get { return 0f; }
        }

        public override void Ready()
        {
        }

        public override void Execute( IContext context, Action callback )
        {
            context.Talk( Speaker, Text, Balloon, Slide, callback );
        }

        /// <summary>
        /// True, so ScriptProcessor's up-front phase stops before a Talk command.
        /// </summary>
        public override bool BreakIfBuildingScene
        {
            get { return true; }
        }
    }
}
