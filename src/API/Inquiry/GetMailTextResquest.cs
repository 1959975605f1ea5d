/*
 * Describes a parameterless GET to inquiry/get_mail_text. The empty constructor sets nothing.
 */
namespace Lorderix.API.Inquiry
{
    public class GetMailTextResquest : ServerRequest
    {
        public GetMailTextResquest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "inquiry/get_mail_text";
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
