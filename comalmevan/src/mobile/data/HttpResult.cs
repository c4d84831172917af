/*
 * Carries the outcome of an HTTP request and turns it into a failure reason or a user message.
 * statusCode holds either an HTTP status or the negative RESULT_NO_NETWORK and RESULT_WEAK_SIGNAL
 * codes; ManifestListHandler compares these same constants with the device network status.
 * getHttpFailureReason is the single test behind everything else: the httpOK overloads return true
 * when it gives null, and getErrorMessage wraps its reason with a prefix and extra detail. Special
 * server errors are recognized by status code together with message text.
 */
namespace com.almevan.mobile.data
{
    using com.almevan.compatibility.java;

	////////////////////////////////////////////////////////////////////////////////
	// Constitutes a return wrapper for connect method - includes http result code, result message, and optional exception if thrown
	////////////////////////////////////////////////////////////////////////////////
	public class HttpResult
	{
		////////////////////////////////////////////////////////////////////////////////
		public const int RESULT_CONNECTED = 1;
		public const int RESULT_WEAK_SIGNAL = -2;
		public const int RESULT_NO_NETWORK = -1;
		public const string STR_HTTP_STATUS = "HTTP Status: ";
		public const string STR_GOT_EXCEPTION = "Got Exception: \n";
		public const string STR_NO_NETWORK = "You are not currently connected to the internet";
		public const string STR_WEAK_SIGNAL = "Signal is weak, please try again later";
		public const string STR_SESSION_EXPIRED = "Session Expired; Please log in again";
		public const string STR_CONCURRENT_LOGINS_EXCEEDED = "Exceeded the number of concurrent logins allowed for this user";
		public const string STR_NEW_VERSION_REQUIRED = "The courier company you are using this app for requires a newer version to be used.  Please upgrade ecMobile to continue using it";

		////////////////////////////////////////////////////////////////////////////////
		public string response;
		public int statusCode;
		public string statusMessage;
		public int sessionDuration;
		/// <summary>
		/// getHttpFailureReason looks at this only when statusCode is 200, but getErrorMessage also
		/// appends it for other failures that are not special errors.
		/// </summary>
		public System.Exception httpException;

		////////////////////////////////////////////////////////////////////////////////
		public string getStatusString()
		{
			return statusCode + " " + statusMessage;
		}

		////////////////////////////////////////////////////////////////////////////////
		public void setSessionDuration(int duration)
		{
			// Divides by 1000, rounding half up: 1499 gives 1 and 1500 gives 2.
			sessionDuration = duration / 1000 + (duration % 1000 < 500 ? 0 : 1);
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool httpOK()
		{
			// The defaults treat both an empty and a null response as failures.
			return httpOK(false, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool httpOK(bool bEmptyResponseOK)
		{
			return httpOK(bEmptyResponseOK, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool httpOK(bool bEmptyResponseOK, bool bNullResponseOK)
		{
			return (getHttpFailureReason(bEmptyResponseOK, bNullResponseOK) == null);
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool isSessionExpiredError()
		{
			return (statusCode == 440 && STR_SESSION_EXPIRED.Equals(statusMessage));
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool isConcurrentLoginsExceededError()
		{
			return (statusCode == 409 && STR_CONCURRENT_LOGINS_EXCEEDED.Equals(statusMessage));
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool isMinimumVersionError()
		{
			return (statusCode == 403 && STR_NEW_VERSION_REQUIRED.Equals(statusMessage));
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool isUnsupportedPlatformError()
		{
			// Matches any 403 whose message begins with the fixed text, whatever platform name
			// follows.
			return (statusCode == 403 && !EcUtil.isNullEmpty(statusMessage) && statusMessage.startsWith("ecMobile is not supported on "));
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool isSpecialCaseError()
		{
			return (statusCode == RESULT_NO_NETWORK
				|| statusCode == RESULT_WEAK_SIGNAL
				|| isSessionExpiredError()
				|| isConcurrentLoginsExceededError()
				|| isMinimumVersionError()
				|| isUnsupportedPlatformError()
				);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getHttpFailureReason(bool bEmptyResponseOK, bool bNullResponseOK)
		{
			string reason = null;

			// trim the response if not null
			string trimmedResponse = (response == null ? null : response.trim());

			// Order matters, because the first test that matches names the reason. Network codes
			// give fixed text rather than statusMessage, special server errors give the server's
			// own message, and any other non-200 status gives the status line.
			if (statusCode == RESULT_NO_NETWORK)
			{
				reason = STR_NO_NETWORK;
			}
			else if (statusCode == RESULT_WEAK_SIGNAL)
			{
				reason = STR_WEAK_SIGNAL;
			}
			else if (isSpecialCaseError())
			{
				reason = statusMessage;
			}
            else if (statusCode != 200)
            {
                reason = STR_HTTP_STATUS + getStatusString();
            }
			else if (httpException != null)
			{
				// An exception is considered only when the status is 200.
				reason = STR_GOT_EXCEPTION + httpException.toString();
			}
			else if (response == null)
			{
				// Null is handled before the trimmed tests below, which would otherwise
				// dereference a null.
				if (!bNullResponseOK)
				{
					reason = "HTTP response is null";
				}
			}
			else if (response.startsWith("Error") || response.equalsIgnoreCase("Error"))
			{
				// Uses the untrimmed response; equalsIgnoreCase also catches forms such as "ERROR"
				// that the case-sensitive startsWith misses.
				reason = "HTTP response=\"" + response + "\"";
			}
			else if (trimmedResponse.endsWith("</html>") || trimmedResponse.endsWith("</HTML>") || trimmedResponse.startsWith("<!DOCTYPE") || trimmedResponse.startsWith("<!doctype") || trimmedResponse.startsWith("<html") || trimmedResponse.startsWith("<HTML") || trimmedResponse.startsWith("<style") || trimmedResponse.startsWith("<STYLE") || trimmedResponse.startsWith("<script") || trimmedResponse.startsWith("<SCRIPT"))
			{
				// Any trimmed response that begins or ends like an HTML page counts as a failure,
				// even with status 200.
				reason = "Discarding HTML response (possibly WiFi Access Point login page, etc.)";
			}
			else if (trimmedResponse.length() == 0 && !bEmptyResponseOK)
			{
				// A whitespace-only response counts as empty once trimmed.
				reason = "HTTP response is empty";
			}
			if (reason != null)
			{
				EcUtil.println("HttpResult.getHttpFailureReason(): " + reason);
			}
			return reason;
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage()
		{
			return getErrorMessage("Failed to connect to server. \nFor assistance, please contact the courier company you are using this app for.", false, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage(string prefix)
		{
			return getErrorMessage(prefix, false, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage(bool bEmptyResponseOK)
		{
			return getErrorMessage("Failed to connect to server. \nFor assistance, please contact the courier company you are using this app for.", bEmptyResponseOK, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage(string prefix, bool bEmptyResponseOK)
		{
			return getErrorMessage(prefix, bEmptyResponseOK, false);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage(bool bEmptyResponseOK, bool bNullResponseOK)
		{
			return getErrorMessage("Failed to connect to server. \nFor assistance, please contact the courier company you are using this app for.", bEmptyResponseOK, bNullResponseOK);
		}

		////////////////////////////////////////////////////////////////////////////////
		public string getErrorMessage(string prefix, bool bEmptyResponseOK, bool bNullResponseOK)
		{
			string errMsg = null;

			string reason = getHttpFailureReason(bEmptyResponseOK, bNullResponseOK);

			if (reason != null)
			{
				// A null prefix leaves the reason alone at the top of the message.
				errMsg = (prefix == null ? "" : prefix + "\n\n") + reason;

				// Special errors show only their reason. Other failures add the status line and
				// any exception text unless the reason already starts with them; for example, a
				// status 500 reason already begins with the status line, so only the exception may
				// be added.
				if (!isSpecialCaseError())
				{
					if (!reason.startsWith(STR_HTTP_STATUS))
					{
						errMsg += "\n\nHTTP Status: " + getStatusString();
					}

					if (httpException != null && !reason.startsWith(STR_GOT_EXCEPTION))
					{
						errMsg += "\n\nGot Exception: \n" + httpException.toString();
					}
				}
			}

			// Null when getHttpFailureReason finds no failure.
			return errMsg;

		} // HttpResult.getErrorMessage()

	} // HttpResult [class]

} // namespace com.almevan.mobile.data
