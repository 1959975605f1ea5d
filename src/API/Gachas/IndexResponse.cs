/*
 * Reads the list of gachas and derives from it the subset of gachas that can be drawn only with
 * tickets.
 */
using Lorderix.Structures;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Gachas
{
	public sealed class IndexResponse : ServerResponse
	{
	    public List<ViewGacha> ViewGachas { get; private set; }
	    public List<ViewGacha> TicketOnlyGachas { get; private set; }

	    protected override void AfterInitialize(Dictionary<string, object> dictionary)
	    {
	        ViewGachas = Entity.ConvertToList<ViewGacha>(dictionary.GetValue(ValueKey.ViewGachas));
	        // The subset holds the same ViewGacha objects as ViewGachas, filtered on
	        // Gacha.TicketOnly and kept in their original order.
	        TicketOnlyGachas = ViewGachas.Where(a => a.Gacha.TicketOnly).ToList();
	    }

	    private static class ValueKey
	    {
	        public const string ViewGachas = "view_gachas";
	    }
	}
}
