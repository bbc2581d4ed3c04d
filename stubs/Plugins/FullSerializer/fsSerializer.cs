// Stand-in for the FullSerializer plug-in: EventReporter only names its namespace, so it holds just the serializer's type.
namespace FullSerializer
{
	public class fsSerializer
	{
	}
}
