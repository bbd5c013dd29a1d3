using System.Collections.Generic;

/// <summary>
/// Sends form fields to a host and keeps the outcome for polling.
/// </summary>
public interface HttpExecutor
{
	void sendRequest(string hostname, Dictionary<string, string> variables);
	bool isReady();
	HttpRequestStatus getStatus();
	string getResponse();
}

/// <summary>
/// OK comes first so that a status never set is not WAITING, as UnityHttpExecutor.isReady expects.
/// </summary>
public enum HttpRequestStatus { OK, WAITING, ERROR_EMPTY_RESPONSE, ERROR_TIMEOUT, ERROR_OTHER }
