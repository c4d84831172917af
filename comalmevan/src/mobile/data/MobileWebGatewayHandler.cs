using System;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// The conventions of the server's mobile gateway (mobile.asp) that readers of its replies
	/// share: DELIM separates the fields of a request and of a one-line reply.
	/// </summary>
	public class MobileWebGatewayHandler
	{
		public const String DELIM = "|";
	}
}
