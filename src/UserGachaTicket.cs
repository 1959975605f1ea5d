/*
 * Concrete gacha ticket type; all of its members come from UserGachaTicketBase.
 */
namespace Lorderix
{
    public class UserGachaTicket : UserGachaTicketBase
    {
    }
}
