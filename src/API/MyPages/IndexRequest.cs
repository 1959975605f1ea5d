/*
 * Describes a GET for the my page. While in the tutorial it goes to a tutorial path, checked on
 * each read of the path.
 */
namespace Lorderix.API.MyPages
{
    public class IndexRequest : ServerRequest
    {
        public IndexRequest(int characterId = 0, bool checkLoginBonus = true)
        {
            // character_id is sent only when it is positive, so the default 0 or any negative
            // value leaves it out. check_login_bonus is always sent and is true by default.
            if (characterId > 0)
            {
                RequestParameter.Set("character_id", characterId);
            }

            RequestParameter.Set("check_login_bonus", checkLoginBonus);
        }

        public override string RequestPath
        {
            get
            {
                if (UserService.SharedInstance.User.GameStatus.IsTutorial())
                {
                    return "tutorials/my_page/";
                }

                return "my_pages/";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
