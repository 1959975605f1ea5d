/*
 * Builds a POST that sends the new nickname and picks the tutorial or the settings endpoint by the
 * user's current state.
 */
namespace Lorderix.API.Settings
{
    public sealed class UpdateNicknameRequest : ServerRequest
    {
        public UpdateNicknameRequest( string nickname )
        {
            this.RequestParameter.Set( "nickname", nickname );
        }

        public override string RequestPath
        {
            get
            {
                //チュートリアル中なら
                if ( GameKit.SingletonInstance< UserService >.SharedInstance.User.GameStatus.IsTutorial() ) {
                    return "tutorials/update_nickname";
                } else {
                    return "settings/update_nickname";
                }
            }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
