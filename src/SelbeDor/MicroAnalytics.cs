using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SelbeDor.MicroAnalytics
{
	/// <summary>
	/// The project's own backend. While MA_Enable is on, events are queued as JSON (the oldest
	/// dropped past MA_PacksLimit) and every MA_SendTimeSpan seconds the queue is posted to MA_URL
	/// as form fields e0, e1, ...; sent events are dropped on success and kept on error.
	/// </summary>
	public class MicroAnalytics : MonoBehaviour
	{
		private static MicroAnalytics instance;

		private readonly List<string> queue = new List<string>();
		private UnityHttpExecutor executor;
		private int sending;
		private float nextSend;

		public static void LogEvent(string category, string action, string label, object value)
		{
			if (!GTMParameters.IsMicroAnalyticsEnabled)
				return;
			if (instance == null)
				instance = new GameObject("MicroAnalytics").AddComponent<MicroAnalytics>();
			instance.queue.Add(JsonSerializer.Serialize(new { category, action, label, value }));
			int drop = instance.queue.Count - Mathf.Max(0, GTMParameters.MicroAnalyticsPacksLimit);
			if (drop > 0)
			{
				// Dropped events may be part of the request in flight.
				instance.queue.RemoveRange(0, drop);
				instance.sending = Mathf.Max(0, instance.sending - drop);
			}
		}

		private void Awake()
		{
			this.gameObject.AddComponent<HttpRequest>();
			this.executor = this.gameObject.AddComponent<UnityHttpExecutor>();
			this.executor.Init(() => this.sending = 0, () => { this.queue.RemoveRange(0, this.sending); this.sending = 0; });
			this.nextSend = Time.time + GTMParameters.MicroAnalyticsSendTimeSpan;
		}

		private void Update()
		{
			if (Time.time < this.nextSend)
				return;
			this.nextSend = Time.time + GTMParameters.MicroAnalyticsSendTimeSpan;
			if (this.queue.Count == 0 || !this.executor.isReady() || !GTMParameters.IsMicroAnalyticsEnabled)
				return;
			Dictionary<string, string> fields = new Dictionary<string, string>();
			for (int i = 0; i < this.queue.Count; i++)
				fields.Add("e" + i, this.queue[i]);
			this.sending = this.queue.Count;
			this.executor.sendRequest(GTMParameters.MicroAnalyticsURL, fields);
		}
	}
}
