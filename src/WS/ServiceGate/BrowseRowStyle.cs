/*
 * Declares an empty internal row style class.
 */
namespace Velmetia.WS.ServiceGate
{
	internal sealed class BrowseRowStyle
	{
	}
}
