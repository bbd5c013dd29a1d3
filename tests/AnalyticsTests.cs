using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SelbeDor;
using UnityEngine;
using Xunit;

public class AnalyticsTests : EngineTest
{
	/// <summary>HTTP collector on 127.0.0.1: answers with the queued (status, body, delay ms) replies, then 200 "ok".</summary>
	sealed class Collector : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly ConcurrentQueue<(int, string, int)> replies;
		public readonly string Url;
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

		public Collector(params (int, string, int)[] replies)
		{
			this.replies = new ConcurrentQueue<(int, string, int)>(replies);
			// Port 0 lets the OS choose a free loopback port, and the probe is stopped again so
			// the HttpListener can bind that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			// Each request is answered on its own task, so a reply held back by its delay doesn't
			// block later requests.
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context = await listener.GetContextAsync();
					_ = Task.Run(() => Answer(context));
				}
			});
		}

		void Answer(HttpListenerContext context)
		{
			try
			{
				(int status, string body, int delay) reply;
				// Replies are used in the order given, one per request, and once they run out
				// every request gets 200 "ok" with no delay.
				if (!replies.TryDequeue(out reply))
					reply = (200, "ok", 0);
				// The body is recorded before the delay, so a request shows up in Requests while
				// its reply is still being held back.
				Requests.Enqueue(WebUtility.UrlDecode(new StreamReader(context.Request.InputStream).ReadToEnd()));
				Thread.Sleep(reply.delay);
				context.Response.StatusCode = reply.status;
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reply.body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>Runs frames until the condition holds (requests run on real threads).</summary>
	static void Until(Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Stops after ten seconds of wall-clock time, and the assert below then fails the test.
		while (!condition() && watch.ElapsedMilliseconds < 10000)
		{
			Host.Frame();
			Thread.Sleep(5);
		}
		Assert.True(condition());
	}

	[Fact]
	public void EventTreesReachCaAndGameAnalyticsWithNamesFromTheClasses()
	{
		// As the asserts show, car index 0 is logged as Car-1, and 250 is logged both as an
		// average and as the range 200-299.
		Economy.CashPerMinuteInGame.LogAll(0, 250, 100);
		Offers.VideoGift.Displayed.LogEvent();
		Offers.VideoGift.Skipped.LogEvent();
		Transaction.InApp.Purchased.LogEvent("Full Wallet || wallet");

		Assert.Contains("CA: Economy/CashPerMinuteInGame/Car-1 Average/250\n", Log);
		Assert.Contains("GA: Design/Economy:CashPerMinuteInGame:Car-1 Average/250\n", Log);
		Assert.Contains("CA: Economy/CashPerMinuteInGame/Car-1 200-299\n", Log);
		Assert.Contains("CA: Offers/VideoGift/Displayed\n", Log);
		Assert.Contains("GA: Design/Offers:VideoGift:Displayed\n", Log);
		Assert.Contains("CA: Offers/VideoGift/Skipped\n", Log);
		Assert.Contains("CA: Transaction/InApp/Full Wallet || wallet\n", Log);
		Assert.Contains("GA: Design/Transaction:InApp:Full Wallet || wallet\n", Log);
	}

	[Fact]
	public void NorleNoSendsErrorsToCaAndGameAnalyticsAndWarningsToGameAnalyticsOnly()
	{
		NorleNo.LogError("disk full");
		NorleNo.LogWarning("slow frame");

		Assert.Contains("CA: SelfMonitoring/Errors/disk full\n", Log);
		Assert.Contains("GA: Error/Error/disk full\n", Log);
		Assert.Contains("Error: disk full\n", Log);
		Assert.Contains("GA: Error/Warning/slow frame\n", Log);
		Assert.Contains("Warning: slow frame\n", Log);
		Assert.DoesNotContain("CA: SelfMonitoring/Errors/slow frame", Log);
	}

	[Fact]
	public void MicroAnalyticsPostsTheNewestEventsAndKeepsThemUntilAPostSucceeds()
	{
		using (var collector = new Collector((500, "down", 0)))
		{
			// With a pack limit of 2, only the two newest of the three events are kept, as the
			// expected body shows.
			Remote("{\"MA_Enable\":true,\"MA_SendTimeSpan\":5,\"MA_PacksLimit\":2,\"MA_URL\":\"" + collector.Url + "\"}");
			Offers.VideoGift.Displayed.LogEvent();
			Transaction.InApp.Purchased.LogEvent("Pocket || p1");
			Economy.CarUnlockTimeInGame.CarBought.LogEvent(2, 7);
			// This is just under the 5-second send interval, so nothing may have been posted yet.
			Host.Seconds(4.9f);
			Assert.Empty(collector.Requests);

			UnityHttpExecutor executor = UnityEngine.Object.FindObjectOfType<UnityHttpExecutor>();
			// The first post gets the queued 500 reply, so the events stay queued and the next
			// interval posts them again, this time getting 200 "ok".
			Until(() => collector.Requests.Count == 1 && executor.isReady());
			Host.Seconds(5);
			Until(() => collector.Requests.Count == 2 && executor.isReady());
			// This covers two more intervals, and the final assert shows nothing else was sent
			// after the successful post.
			Host.Seconds(10);

			string sent = "e0={\"category\":\"Transaction\",\"action\":\"InApp\",\"label\":\"Pocket || p1\",\"value\":null}" +
				"&e1={\"category\":\"Economy\",\"action\":\"CarUnlockTimeInGame\",\"label\":\"CarBought\",\"value\":{\"boughtCarIndex\":\"Car-2\",\"timeInMinutes\":7}}";
			Assert.Equal(new[] { sent, sent }, collector.Requests);
		}
	}

	[Fact]
	public void MicroAnalyticsQueuesAndSendsNothingWhileDisabled()
	{
		using (var collector = new Collector())
		{
			string settings = "{\"MA_Enable\":%,\"MA_SendTimeSpan\":5,\"MA_PacksLimit\":10,\"MA_URL\":\"" + collector.Url + "\"}";
			Remote(settings.Replace("%", "true"));
			Offers.FreeGift.Collected.LogEvent();
			Remote(settings.Replace("%", "false"));
			// Logged while disabled, so it is never sent; only the FreeGift event reaches the
			// collector.
			Offers.Continue.Collected.LogEvent();
			Host.Seconds(6);
			// The sleep and extra frame give any post that was started time to arrive before the
			// check that none did.
			Thread.Sleep(300);
			Host.Frame();
			Assert.Empty(collector.Requests);

			Remote(settings.Replace("%", "true"));
			Host.Seconds(5);
			Until(() => collector.Requests.Count == 1);
			Assert.Equal("e0={\"category\":\"Offers\",\"action\":\"FreeGift\",\"label\":\"Collected\",\"value\":null}", collector.Requests.Single());
		}
	}

	[Fact]
	public void ExecutorReportsEachOutcomeOnlyFromTheFrameLoop()
	{
		using (var collector = new Collector((200, "hello", 0), (200, "", 0), (404, "missing", 0), (200, "late", 4000)))
		{
			// The components are added and Init is called while the object is inactive, so the
			// callbacks are set before the executor's Start, which waits for an active object and
			// a frame.
			GameObject go = Scene.Inactive();
			go.AddComponent<HttpRequest>();
			UnityHttpExecutor executor = go.AddComponent<UnityHttpExecutor>();
			int successes = 0, errors = 0;
			executor.Init(() => errors++, () => successes++);
			go.SetActive(true);
			Host.Frame();
			Assert.True(executor.isReady());

			executor.sendRequest(collector.Url, new Dictionary<string, string> { { "car", "Drag Racer" } });
			Stopwatch watch = Stopwatch.StartNew();
			while (collector.Requests.IsEmpty && watch.ElapsedMilliseconds < 5000)
				Thread.Sleep(5);
			Thread.Sleep(300);
			// The reply has arrived by now, yet the status stays WAITING until a frame runs.
			Assert.Equal(HttpRequestStatus.WAITING, executor.getStatus());
			Host.Frame();
			Assert.Equal(HttpRequestStatus.OK, executor.getStatus());
			Assert.Equal("hello", executor.getResponse());
			Assert.Equal("car=Drag Racer", collector.Requests.Single());

			// These follow the queued replies: an empty body, a 404 and a 4000 ms delay that the
			// test expects to exceed the executor's timeout.
			foreach (HttpRequestStatus expected in new[] { HttpRequestStatus.ERROR_EMPTY_RESPONSE, HttpRequestStatus.ERROR_OTHER, HttpRequestStatus.ERROR_TIMEOUT })
			{
				executor.sendRequest(collector.Url, new Dictionary<string, string>());
				Assert.False(executor.isReady());
				Until(executor.isReady);
				Assert.Equal(expected, executor.getStatus());
			}
			// Only the first request succeeded, and each of the other three counted one error.
			Assert.Equal(1, successes);
			Assert.Equal(3, errors);
		}
	}
}
