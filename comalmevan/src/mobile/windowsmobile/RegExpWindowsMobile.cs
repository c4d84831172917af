/*
 * Adds nothing of its own; all regex behaviour comes from RegExpDotNet.
 */
namespace com.almevan.mobile.windowsmobile
{
	public class RegExpWindowsMobile : com.almevan.mobile.dotNet.RegExpDotNet
	{
	}
}
