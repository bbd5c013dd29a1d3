using UnityEngine;

/// <summary>
/// HttpRequest whose completion is read from OnRequestFinished when the request ends, since
/// PlayFabManager may assign it right after SendRequest.
/// </summary>
public class HttpRequestPlayFab : HttpRequest
{
	public System.Action OnRequestFinished;

	public void SendRequest(string url, float timeout, WWWForm form)
	{
		SendRequest(url, timeout, form, () => this.OnRequestFinished());
	}
}
