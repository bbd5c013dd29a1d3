/*
 * Adapts the sibling HttpRequest component for callers. sendRequest puts the variables into a
 * form, sets status to WAITING and starts the request. The completion callback turns the request's
 * error into a status and runs the success or error action. Callers poll isReady, then read
 * getStatus and getResponse. Start must have run before sendRequest, since Start fetches the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityHttpExecutor : MonoBehaviour, HttpExecutor {
	private HttpRequest httpRequest;
	private const int TIMEOUT = 3;
	private HttpRequestStatus status;

    System.Action OnError = () => { };
    System.Action OnSuccess = () => { };

    /// <summary>
    /// Each call adds its error action to the earlier ones but replaces the earlier success action.
    /// </summary>
    public void Init(System.Action OnError, System.Action OnSuccess)
    {
        this.OnError += OnError;
        this.OnSuccess = OnSuccess;
    }

    private void Start() {
		httpRequest = GetComponent<HttpRequest>();
	}

	public void sendRequest(string hostname, Dictionary<string, string> variables) {
		status = HttpRequestStatus.WAITING;

		WWWForm form = new WWWForm();
		foreach ( KeyValuePair<string,string> kvp in variables ) {
			form.AddField(kvp.Key, kvp.Value);
		}

		httpRequest.SendRequest(hostname, TIMEOUT, form, () => {
			if(httpRequest.p_error == HttpRequest.RequestError.NONE) {
				status = HttpRequestStatus.OK;
                OnSuccess();
            } else {
				if(httpRequest.p_error == HttpRequest.RequestError.EMPTY_RESPONSE) {
					status = HttpRequestStatus.ERROR_EMPTY_RESPONSE;
				} else if(httpRequest.p_error == HttpRequest.RequestError.TIMEOUT) {
					status = HttpRequestStatus.ERROR_TIMEOUT;
				} else if(httpRequest.p_error == HttpRequest.RequestError.OTHER) {
					status = HttpRequestStatus.ERROR_OTHER;
				}
                OnError();
            }
        });
	}

	/// <summary>
	/// Any status other than WAITING counts as ready, including each error status.
	/// </summary>
	public bool isReady() {
		if(status == HttpRequestStatus.WAITING) {
			return false;
		} else {
			return true;
		}
	}

	public HttpRequestStatus getStatus() {
		return status;
	}

	public string getResponse() {
		return httpRequest.p_fileText;
	}
}
