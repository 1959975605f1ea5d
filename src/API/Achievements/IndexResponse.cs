/*
 * Parses the achievements list out of a server reply, on top of the common fields that
 * ServerResponse.Initialize already fills.
 */
using System.Collections.Generic;


namespace Lorderix.API.Achievements
{
    public sealed class IndexResponse : ServerResponse
    {
        static class ValueKey
        {
            public const string Achievements = "view_achievements";
        }

        public IndexResponse()
        {
        }

        public List< Structures.ViewAchievement > Achievements
        {
            get;
            private set;
        }

        protected override void AfterInitialize( Dictionary<string, object> dictionary )
        {
            // Runs only when the base class read an OK status code, so Achievements stays null on
            // any failed response.
            this.Achievements = Entity.ConvertToList< Structures.ViewAchievement >( dictionary.GetValue( ValueKey.Achievements ) );
        }
    }
}
