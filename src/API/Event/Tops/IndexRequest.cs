/*
 * Describes a GET to event/tops/. The parameterless form sends nothing, and the other form adds
 * ended_event_id.
 */
namespace Lorderix.API.Event.Tops
{
	public sealed class IndexRequest : ServerRequest
	{
		public IndexRequest()
		{ }

		public IndexRequest(int endedEventId)
		{
			RequestParameter.Set("ended_event_id", endedEventId);
		}

		public override string RequestPath
		{
			get
			{
				return "event/tops/";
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
