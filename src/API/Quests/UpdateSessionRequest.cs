/*
 * Builds POSTs that advance a quest or tutorial session, with one static factory for each kind of
 * player input. Each factory packs its values into a dictionary and hands it to
 * RequestParameter.Set under quest_parameters. Set flattens that dictionary into bracketed keys
 * such as quest_parameters[execute]. The endpoint is chosen when RequestPath is read, not when the
 * request is built, so the user's tutorial state at send time decides it.
 */
using System.Collections.Generic;


namespace Lorderix.API.Quests
{
    public sealed class UpdateSessionRequest : ServerRequest
    {
        public UpdateSessionRequest()
        {
        }

        public override string RequestPath
        {
            // Reads the shared UserService user on every access, so a request built during the
            // tutorial but read after it ends goes to quests/update_session.
            get {
                if ( GameKit.SingletonInstance< UserService >.SharedInstance.User.GameStatus.IsTutorial()) {
                    return "tutorials/update_session";
                } else {
                    return "quests/update_session";
                }
            }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }

        public static UpdateSessionRequest CreateForBeforeMission( bool execute, int bpCost = 0 )
        {
            // RequestParameter.Set encodes bools as "1" or null, so CreateForBeforeMission(true,
            // 3) yields quest_parameters[execute]="1" and quest_parameters[cost]=3; leaving bpCost
            // out sends cost 0.
            var questParameters = new Dictionary<string, object>() {
                { "execute", execute },
                { "cost", bpCost },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        public static UpdateSessionRequest CreateForRiskyEvent( string selectionId )
        {
            var questParameters = new Dictionary<string, object>() {
                { "selection_id", selectionId },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        public static UpdateSessionRequest CreateForCharacterEvent( string selectionKey )
        {
            var questParameters = new Dictionary<string, object>() {
                { "selection", selectionKey },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        public static UpdateSessionRequest CreateForTouchEvent( string touchedPart )
        {
            var questParameters = new Dictionary<string, object>() {
                { "touched_part", touchedPart },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        public static UpdateSessionRequest CreateForSelectAction( string actionId )
        {
            var questParameters = new Dictionary<string, object>() {
                { "action_id", actionId },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        public static UpdateSessionRequest CreateForSelectLocation( int locationId )
        {
            var questParameters = new Dictionary<string, object>() {
                { "location_id", locationId },
            };

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );

            return request;
        }

        /// <summary>
        /// Always sends retry, but adds item and credit entries only when their amounts are
        /// positive. For example, (false, 7, 0, 2) sends retry as null and credit_amount 2, with no
        /// item_id even though itemId is 7.
        /// </summary>
        public static UpdateSessionRequest CreateForLastMissionLost( bool retry, int itemId = 0, int itemAmount = 0, int creditAmount = 0 )
        {
            var questParameters = new Dictionary<string, object>() {
                { "retry", retry },
            };

            if ( itemAmount > 0 ) {
                // アイテムは存在し、かつ入手できる時のみ追加
                questParameters[ "item_id" ] = itemId;
                questParameters[ "item_amount" ] = itemAmount;
            }

            if ( creditAmount > 0 ) {
                questParameters[ "credit_amount" ] = creditAmount;
            }

            var request = new UpdateSessionRequest();
            request.RequestParameter.Set( "quest_parameters", questParameters );
            
            return request;
        }
    }
}
