/*
 * Tests how GTMParameters getters parse the remote config each time they are read, including car,
 * city, gift and CPM tables, and how malformed entries are dropped and logged. Remote replaces the
 * whole config. OnCommaDecimalDevice runs a parse under a culture that writes decimals with a
 * comma, to show remote numbers still read with dots. The promo tests build InAppPromoManager on
 * an inactive object and subscribe to its static events, removing the handlers afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenbeTix;
using UnityEngine;
using Xunit;

public class RemoteSettingsTests : EngineTest
{
	[Fact]
	public void GettersReadTheContainerOnEveryCall()
	{
		// The update offer is split on semicolons into a ready flag, live version, next version,
		// live notes and next notes; the escaped \n in the notes becomes a real line break. A day
		// span of -3 reads back as 1.
		Remote("{\"MA_Enable\": true, \"AdTimeBetweenAds\": 30, \"VipRateOnKeyProp\": 0.5, \"CrossPromoLink\": \"http://127.0.0.1/\", \"InAppPromoHalfDiscountDaySpan\": -3,"
			+ "\"NextUpdateOfferInfo\": \"true;1.2;1.3;Live\\\\nnotes;Next\"}");
		Assert.True(GTMParameters.IsMicroAnalyticsEnabled);
		Assert.Equal(30, GTMParameters.AdTimeBetweenAds);
		Assert.Equal(0.5f, GTMParameters.VipRateOnKeyProp);
		Assert.Equal("http://127.0.0.1/", GTMParameters.CrossPromoLink);
		Assert.Equal(1, GTMParameters.InAppPromoHalfDiscountDaySpan);
		Assert.True(GTMParameters.NextUpdateReady);
		Assert.Equal("1.2", GTMParameters.LiveVersionNumber);
		Assert.Equal("1.3", GTMParameters.NextUpdateVersionNumber);
		Assert.Equal("Live" + Environment.NewLine + "notes", GTMParameters.LiveUpdateDescription);
		Assert.Equal("Next", GTMParameters.NextUpdateDescription);

		// The whole config is replaced: keys no longer present fall back to false and "", "maybe"
		// is not a ready flag, and the missing next version reads as null.
		Remote("{\"NextUpdateOfferInfo\": \"maybe;1.2\", \"InAppPromoHalfDiscountDaySpan\": 4}");
		Assert.False(GTMParameters.IsMicroAnalyticsEnabled);
		Assert.Equal("", GTMParameters.CrossPromoLink);
		Assert.Equal(4, GTMParameters.InAppPromoHalfDiscountDaySpan);
		Assert.False(GTMParameters.NextUpdateReady);
		Assert.Null(GTMParameters.NextUpdateVersionNumber);
	}

	[Fact]
	public void CarStatsTableKeepsKnownCarsAndLogsRejectedRows()
	{
		// CarStatsDBv4 is the table read when present. Car99 is not a known car and Car2's row is
		// too short, so both are dropped; Car1 and Car3 are kept.
		Remote("{\"CarStatsDB\": \"1,10,1,1,1,0\", \"CarStatsDBv4\": \"Car1-1.5,100,10,5,20,0;Car99-1,1,1,1,1,1;Car2-2,200;Car3-3,300,30,15,60,2000\"}");
		RemoteCarStatsDBv2 db = null;
		OnCommaDecimalDevice(() => db = GTMParameters.CarStatsDB);
		Assert.Equal(1.5f, db.GetStats(CarDefinitions.CarEnum.Car1).CashMultiplier);
		Assert.Equal(100, db.GetStats(CarDefinitions.CarEnum.Car1).Price);
		Assert.Equal(2000, db.GetStats(CarDefinitions.CarEnum.Car3).ScoreRequired);
		// Kept rows are also indexed in order, so index 1 is Car3 once Car2 has been dropped.
		Assert.Same(db.GetStats(CarDefinitions.CarEnum.Car3), db.GetStats(1));
		Assert.Null(db.GetStats(CarDefinitions.CarEnum.Car2));
		Assert.Contains("Car is not available Car99", Log);
		Assert.Contains("Car Stats DB parse error in car 1", Log);
		Assert.Contains("Cannot find car in remote cars db", Log);

		// One bad number in the v4 table makes the whole getter null; without a v4 table the
		// getter still returns an object, but Car1 has no stats in it.
		Remote("{\"CarStatsDB\": \"1,10,1,1,1,0\", \"CarStatsDBv4\": \"Car1-x,1,1,1,1,1\"}");
		Assert.Null(GTMParameters.CarStatsDB);
		Remote("{\"CarStatsDB\": \"1,10,1,1,1,0\"}");
		Assert.Null(GTMParameters.CarStatsDB.GetStats(CarDefinitions.CarEnum.Car1));
	}

	[Fact]
	public void CityGiftAndRefundTablesParseOrReportErrors()
	{
		// The malformed "7" row leaves a null slot, but the table keeps all three entries; index 5
		// is out of range and also gives null.
		Remote("{\"CityStatsDB\": \"100,5;7;200,8\", \"DailyGiftFrequencies\": \"0.5;0.25\"}");
		var cities = GTMParameters.CityStatsDB;
		Assert.Equal(3, cities.Length);
		Assert.Equal(100, cities.GetStats(0).Length);
		Assert.Null(cities.GetStats(1));
		Assert.Equal(8, cities.GetStats(2).Speed);
		Assert.Null(cities.GetStats(5));
		Assert.Contains("City Stats DB parse error in city 1", Log);
		OnCommaDecimalDevice(() => Assert.Equal(new[] { 0.5f, 0.25f }, GTMParameters.DailyGiftFrequencies.GetFrequencies()));

		// A bad city value or a trailing empty gift frequency makes the whole getter null.
		Remote("{\"CityStatsDB\": \"1,x\", \"DailyGiftFrequencies\": \"0.5;\"}");
		Assert.Null(GTMParameters.CityStatsDB);
		Assert.Null(GTMParameters.DailyGiftFrequencies);
		// With an empty config the gift table still exists but has no frequencies, and the empty
		// city string is logged.
		Remote("{}");
		Assert.Null(GTMParameters.DailyGiftFrequencies.GetFrequencies());
		Assert.Contains("City Stats DB parse error, remote string empty", Log);
	}

	/// <summary>Runs the check on a device whose culture writes numbers as 1.234,5; remote values keep dot decimals.</summary>
	static void OnCommaDecimalDevice(Action check)
	{
		// A clone of the invariant culture with the separators swapped; the previous culture is
		// restored in finally.
		var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		culture.NumberFormat.NumberDecimalSeparator = ",";
		culture.NumberFormat.NumberGroupSeparator = ".";
		var before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = culture;
		try { check(); }
		finally { CultureInfo.CurrentCulture = before; }
	}

	/// <summary>
	/// Whole UTC days elapsed since a fixed start day; a day span of Today + 1 puts today outside
	/// the promo.
	/// </summary>
	static int Today { get { return (DateTime.UtcNow - new DateTime(2016, 11, 1, 0, 0, 0, DateTimeKind.Utc)).Days; } }

	InAppPromoManager StartPromo(string products, int daySpan)
	{
		Remote("{\"InAppPromoHalfDiscountProducts\": \"" + products + "\", \"InAppPromoHalfDiscountDaySpan\": " + daySpan + "}");
		var go = Scene.Inactive();
		var promo = go.AddComponent<InAppPromoManager>();
		// The manager is registered in PrefabReferences before activation, so it is already there
		// when the object wakes.
		go.AddComponent<PrefabReferences>().InAppPromoManager = promo;
		go.SetActive(true);
		return promo;
	}

	[Fact]
	public void PromoOfTheDayIsRaisedOnAwakeAndTimedEverySecond()
	{
		bool promoDay = false;
		IAPManager.Products product = IAPManager.Products.Pocket;
		var ticks = 0;
		InAppPromoManager.RefreshProductDelegate onProduct = (isPromo, p, inPromo) => { promoDay = isPromo; product = p; };
		InAppPromoManager.RefreshTimerDelegate onTimer = (left, formatted) => { ticks++; Assert.Matches(@"^\d\d:\d\d:\d\d$", formatted); };
		InAppPromoManager.OnRefreshProduct += onProduct;
		InAppPromoManager.OnRefreshTimer += onTimer;
		try
		{
			// Unknown "Bogus" is logged and skipped, and the trailing semicolon adds nothing. A
			// day span of 1 makes today a promo day for one of the two listed products.
			var promo = StartPromo("FullCase;WholeSafe;Bogus;", 1);
			Assert.True(promoDay);
			Assert.Contains(product, new[] { IAPManager.Products.FullCase, IAPManager.Products.WholeSafe });
			Assert.True(promo.IsProductInPromo(product));
			Assert.False(promo.IsProductInPromo(IAPManager.Products.Pocket));
			Assert.Contains("Product from promotion is not available :Bogus", Log);
			Assert.Contains("InAppPromoManager: Promo - " + product, Log);
			// 3.01 seconds gives four timer calls, one at start plus one per elapsed second, each
			// formatted as hh:mm:ss.
			Host.Seconds(3.01f);
			Assert.Equal(4, ticks);
		}
		finally
		{
			InAppPromoManager.OnRefreshProduct -= onProduct;
			InAppPromoManager.OnRefreshTimer -= onTimer;
		}
	}

	[Fact]
	public void NoPromoOffTheDaySpan()
	{
		var promo = StartPromo("FullCase", Today + 1);
		Assert.False(promo.IsProductInPromo(IAPManager.Products.FullCase));
		Assert.False(promo.IsProductInPromo(IAPManager.Products.FullWallet));
	}

	[Fact]
	public void CpmParserKeepsValidPairsOrGivesTheDefault()
	{
		List<CountryCPM> pairs = null;
		// Lowercase "us" is uppercased. The three-letter code, the pair without a value and the
		// non-numeric value are dropped, and DEFAULT is kept as a country.
		OnCommaDecimalDevice(() => pairs = new CPMParser().ParseCountryCPMPairs("us-1.5;DE-0.8;USA-2;XX;FR-x;DEFAULT-0.3").Cast<CountryCPM>().ToList());
		Assert.Equal(new[] { "US", "DE", "DEFAULT" }, pairs.Select(p => p.Country));
		Assert.Equal(1.5f, pairs[0].CPM);
		// An empty string gives a single default-country pair with CPM 0.
		var fallback = new CPMParser().ParseCountryCPMPairs("").Cast<CountryCPM>().Single();
		Assert.Equal(UrlCountryChecker.DEFAULT_COUNTRY, fallback.Country);
		Assert.Equal(0f, fallback.CPM);
	}

	[Fact]
	public void TrackerAnswersThePlayersCountryThenTheDefaultThenZero()
	{
		Remote("{\"CPMVideo\": \"US-1.5;DEFAULT-0.3\", \"CPMBanner\": \"US-2\"}");
		var tracker = new GameObject().AddComponent<ECommerceTracker>();
		// A frame lets the tracker start and read the CPM tables before any lookup.
		Host.Frame();
		PlayerPrefs.SetString("COUNTRY", "us");
		Assert.Equal(1.5f, tracker.GetCMPCountryPair(CPMAdTypes.VIDEO).CPM);
		Assert.Equal(2f, tracker.GetCMPCountryPair(CPMAdTypes.BANNER).CPM);
		// DE is not listed, so video falls back to its DEFAULT entry. Banner has no default, and
		// fullscreen has no table, so both give CPM 0, banner under the default country.
		PlayerPrefs.SetString("COUNTRY", "DE");
		Assert.Equal(0.3f, tracker.GetCMPCountryPair(CPMAdTypes.VIDEO).CPM);
		var none = tracker.GetCMPCountryPair(CPMAdTypes.BANNER);
		Assert.Equal(UrlCountryChecker.DEFAULT_COUNTRY, none.Country);
		Assert.Equal(0f, none.CPM);
		Assert.Equal(0f, tracker.GetCMPCountryPair(CPMAdTypes.FULLSCREEN).CPM);
	}
}
