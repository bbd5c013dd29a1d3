using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// One request at a time: a POST of the form, or a GET without one, runs off the frame loop; its
/// outcome is kept in the p_ fields and `done` runs in the next Update after it ends.
/// </summary>
public class HttpRequest : MonoBehaviour
{
	public enum RequestError { NONE, EMPTY_RESPONSE, TIMEOUT, OTHER }

	public RequestError p_error;
	public string p_errorMessage;
	public string p_fileText;
	public byte[] p_fileData;

	private Task<byte[]> request;
	private Action done;

	public void SendRequest(string url, float timeoutSeconds, WWWForm form, Action done)
	{
		this.done = done;
		this.request = Task.Run(async () =>
		{
			using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
			{
				HttpResponseMessage response;
				if (form == null)
				{
					response = await client.GetAsync(url);
				}
				else
				{
					ByteArrayContent content = new ByteArrayContent(form.data);
					content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					response = await client.PostAsync(url, content);
				}
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync();
			}
		});
	}

	private void Update()
	{
		if (this.request == null || !this.request.IsCompleted)
			return;
		// The client's timeout is the only cancellation, so a cancelled request timed out.
		this.p_fileData = this.request.IsCompletedSuccessfully ? this.request.Result : null;
		this.p_fileText = this.p_fileData == null ? null : Encoding.UTF8.GetString(this.p_fileData);
		this.p_error = this.request.IsCanceled ? RequestError.TIMEOUT : this.request.IsFaulted ? RequestError.OTHER : this.p_fileData.Length == 0 ? RequestError.EMPTY_RESPONSE : RequestError.NONE;
		this.p_errorMessage = this.request.IsCanceled ? "Timeout" : this.request.IsFaulted ? this.request.Exception.GetBaseException().Message : null;
		this.request = null;
		this.done();
	}
}
