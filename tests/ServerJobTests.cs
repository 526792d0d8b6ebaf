using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>Coupons and timed server events against the servers' stand-in (stubs/server).</summary>
public class ServerJobTests : World
{
	/// <summary>
	/// One coupon and one event for app 1, with a use range wide enough to be current while the
	/// tests run.
	/// </summary>
	private const string Settings = @"{ ""coupons"": [ { ""code"": ""GIFT0001"" } ],
		""events"": [ { ""appId"": ""1"", ""evtId"": ""101"", ""evtNm"": ""Event one"", ""useFromYmd"": ""20200101"", ""useToYmd"": ""20991231"" } ] }";

	/// <summary>
	/// Two current events for the same app, so there is a second one to show once the first is
	/// closed.
	/// </summary>
	private const string TwoEvents = @"{ ""events"": [
		{ ""appId"": ""1"", ""evtId"": ""101"", ""evtNm"": ""Event one"", ""useFromYmd"": ""20200101"", ""useToYmd"": ""20991231"" },
		{ ""appId"": ""1"", ""evtId"": ""102"", ""evtNm"": ""Event two"", ""useFromYmd"": ""20200101"", ""useToYmd"": ""20991231"" } ] }";

	private static string Comment(GameObject popup)
	{
		return popup.transform.Find("boxGroup/comment").GetComponent<UILabel>().text;
	}

	/// <summary>The coupon popup as its scene holds it: Coupon_Event with its code input, opened through Popup.</summary>
	private static Coupon_Event OpenCoupon(Main main)
	{
		// The coupon popup gets its script and code input here, then OpenPopUP shows it like any
		// other popup.
		Coupon_Event coupon = main.popup.coupon.AddComponent<Coupon_Event>();
		coupon.uInput = Child<UIInput>(main.popup.coupon, "boxGroup/input");
		main.popup.OpenPopUP("coupon");
		return coupon;
	}

	private static void Enter(Coupon_Event coupon, string code)
	{
		coupon.uInput.value = code;
		Click(coupon, "yes");
	}

	[Fact]
	public void CouponGoesThroughTheServerAndPaysOnce()
	{
		using (new ServerStandIn(Settings))
		{
			Main main = StartMain();
			Coupon_Event coupon = OpenCoupon(main);
			// Codes are entered only after the user request has stored coupon_user.
			Assert.True(WaitFor(() => PlayerPrefs.GetString("coupon_user") != ""), "generate-user keeps the coupon user");

			// An empty code gets COUPON_INSERT_MESSAGE straight away, with no server reply to wait
			// for.
			Enter(coupon, "");
			Assert.Equal("COUPON_INSERT_MESSAGE", Comment(main.popup.notice));

			Enter(coupon, "nope");
			Assert.True(WaitFor(() => Comment(main.popup.notice) == "NC"), "an unknown code shows the server's answer");

			// Lower-case gift0001 redeems GIFT0001, paying 2000 gold, the item girl_item_0_4 and
			// 30 look charm, and the title bar shows the new gold.
			Enter(coupon, "gift0001");
			Assert.True(WaitFor(() => main.popup.couponReward.activeSelf));
			Assert.Equal(2000, PlayerPrefs.GetInt("prefs_gold"));
			Assert.Equal("2000", main.titleBar.GetComponent<TitleView>().goldTxt.text);
			Assert.Equal(1, PlayerPrefs.GetInt("girl_item_0_4"));
			Assert.Equal(30, PlayerPrefs.GetInt("look_charm_score"));

			// Using the code a second time shows the server's reply, and gold stays at 2000.
			Enter(coupon, "GIFT0001");
			Assert.True(WaitFor(() => Comment(main.popup.notice) == "UC"), "a used code shows the server's answer");
			Assert.Equal(2000, PlayerPrefs.GetInt("prefs_gold"));
			NoScriptErrors();
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MainGetsTheUserIdAndShowsEachTimedEvent(bool idKept)
	{
		// With an id kept in prefs, Main uses it; without one the server issues an id, which is 1
		// here.
		if (idKept) PlayerPrefs.SetString("BecomeUserID", "7");
		using (ServerStandIn server = new ServerStandIn(TwoEvents))
		{
			Main main = StartMain();
			Assert.True(WaitFor(() => main.popup.timeEvent.activeSelf && TimeEventManager.Instance.isEventCheck));
			string user = PlayerPrefs.GetString("BecomeUserID");
			Assert.Equal(idKept ? "7" : "1", user);

			// Both events are handed over and confirmed while the first popup is open; once confirmed the server hands them out no more.
			string check = "http://event-api.example/becomeEventNew/evt/excuteGetEvt.ctv?userId=" + user;
			// eventTotalCnt comes back as a JSON string, hence GetString and the comparison with
			// "0".
			Assert.True(WaitFor(() => JsonDocument.Parse(server.Get(check)).RootElement.GetProperty("eventTotalCnt").GetString() == "0"));
			UILabel reward = main.popup.timeEvent.transform.Find("boxGroup/reward/Label").GetComponent<UILabel>();
			Assert.Equal("Event one", reward.text);
			Assert.Single(main.popup.popupStack);

			// Closing the first event shows the next in the same popup, so popupStack still holds
			// one entry.
			main.popup.ClosPopUP(true);
			Assert.True(main.popup.timeEvent.activeSelf);
			Assert.Equal("Event two", reward.text);
			Assert.Single(main.popup.popupStack);
			// Escape closes the last event popup and empties the stack.
			Input.PressKey(KeyCode.Escape);
			PlayerLoop.Run(1);
			Assert.False(main.popup.timeEvent.activeSelf);
			Assert.Empty(main.popup.popupStack);

			// A new check after confirmation finds nothing and opens no popup, so the log line
			// with count 0 is what the test waits for.
			TimeEventManager.Instance.CheckEvent();
			Assert.True(WaitFor(() => PlayerLoop.Log.Exists(l => l.Contains("CheckEvent DONE 0"))));
			Assert.False(main.popup.timeEvent.activeSelf);
			NoScriptErrors();
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RetriesEndWhenTheServerIsDown(bool idKept)
	{
		if (idKept) PlayerPrefs.SetString("BecomeUserID", "7");
		// Binding to port 0 takes a free port; stopping at once leaves nothing listening there, so
		// each request through that proxy fails to connect.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		WWW.Proxy = "http://127.0.0.1:" + port;
		try
		{
			int failed = 0;
			TimeEventManager.Instance.OnConnectionFailed += () => failed++;
			Main main = StartMain();
			Assert.True(WaitFor(() => failed > 0, 5));
			// Twenty more frames give any further retries time to run; exactly one failure report
			// and one over retry log line show the retries stop.
			PlayerLoop.Run(20);
			Assert.Equal(1, failed);
			// isEventCheck ends true only in the case where a user id was already kept.
			Assert.Equal(idKept, TimeEventManager.Instance.isEventCheck);
			Assert.Single(PlayerLoop.Log, l => l.Contains("over retry"));
			Assert.False(main.popup.timeEvent.activeSelf);
			NoScriptErrors();
		}
		finally
		{
			WWW.Proxy = null;
		}
	}

	[Fact]
	public void TwoChecksConfirmTheSameEventWithoutThrowing()
	{
		PlayerPrefs.SetString("BecomeUserID", "7");
		using (new ServerStandIn(Settings))
		{
			int shown = 0;
			// Both checks start before either finishes, for the same user and event; both must
			// report the event, and the extra frames let both confirmations finish without script
			// errors.
			TimeEventManager.Instance.userID = "7";
			TimeEventManager.Instance.OnHasEvent = e => shown++;
			TimeEventManager.Instance.CheckEvent();
			TimeEventManager.Instance.CheckEvent();
			Assert.True(WaitFor(() => shown == 2));
			PlayerLoop.Run(5);
			NoScriptErrors();
		}
	}
}
