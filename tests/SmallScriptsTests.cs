using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallScriptsTests : EngineTest
{
	[Fact]
	public void KeyMirrorsHeldKeysIntoTheAnimator()
	{
		var animator = new GameObject().AddComponent<Animator>();
		animator.gameObject.AddComponent<key>();
		var keys = new Dictionary<KeyCode, string> { { KeyCode.Alpha1, "Button01" }, { KeyCode.Alpha2, "Button02" }, { KeyCode.Alpha3, "Button03" }, { KeyCode.Alpha4, "Button04" }, { KeyCode.Alpha5, "StartEngine" } };
		foreach (var pair in keys)
		{
			Host.SetKey(pair.Key, true);
			Host.Frame();
			Assert.True(animator.GetBool(pair.Value));
			Host.SetKey(pair.Key, false);
			Host.Frame();
			Assert.False(animator.GetBool(pair.Value));
		}
	}

	[Fact]
	public void ActualSpeedTextShowsThePlayersSpeedEveryFrame()
	{
		var player = new GameObject("Player").AddComponent<PlayerSpeedManager>();
		new GameObject().AddComponent<PrefabReferences>().Player = player.gameObject;
		// Fields set through With are in place before the object is activated.
		var go = Scene.Inactive();
		var text = go.AddComponent<Text>();
		go.AddComponent<ActualSpeedText>().With("text", text);
		go.SetActive(true);
		player.Speed = 42;
		Host.Frame();
		Assert.Equal("42", text.text);
		player.Speed = 7;
		Host.Frame();
		Assert.Equal("7", text.text);
	}

	[Fact]
	public void ConfigsPickTheWorldsEntryAndFallBackToNewYork()
	{
		var other = (WorldType)1;
		var arrows = new ArrowsConfig.ConfigStruct[] { new ArrowsConfig.ConfigStruct { worldType = other, ArrowColor = Color.red }, new ArrowsConfig.ConfigStruct { worldType = WorldType.NewYork } };
		var arrowsConfig = new GameObject().AddComponent<ArrowsConfig>().With("arrowsConfig", arrows);
		Assert.Same(arrows[0], arrowsConfig.GetArrowsConfig(other));
		// No entry exists for this world type, so the NewYork entry is returned.
		Assert.Same(arrows[1], arrowsConfig.GetArrowsConfig((WorldType)2));

		var taxi = new CarConfig.CarMaterialMapper { carPrefab = new GameObject("Taxi") };
		var bus = new CarConfig.CarMaterialMapper { carPrefab = new GameObject("Bus") };
		var cars = new GameObject().AddComponent<CarConfig>();
		cars.tafficConfig = new[] { new CarConfig.ConfigStruct { worldType = WorldType.NewYork, materialMapper = new[] { bus, taxi } }, new CarConfig.ConfigStruct { worldType = other, materialMapper = new[] { bus } } };
		Assert.Same(taxi, cars.GetMaterialsForCar("Taxi(Clone)", WorldType.NewYork));
		// The "other" entry holds only the bus, so the taxi has to come from the NewYork entry,
		// and the miss is logged as "Car Not Found".
		Assert.Same(taxi, cars.GetMaterialsForCar("Taxi(Clone)", other));
		Assert.Contains("Car Not Found", Log);
	}

	[Fact]
	public void BatMobileFireScalesByDistancePerStepOverMaxSpeed()
	{
		var go = Scene.Inactive();
		go.AddComponent<BatMobileFire>().With("maxSpeed", 1f).With("minScale", Vector3.one).With("maxScale", new Vector3(3, 3, 3));
		go.SetActive(true);
		Host.Frame();
		// A step of 0.5 against maxSpeed 1 is half way, so between minScale 1 and maxScale 3 the
		// scale lands near 2. The range leaves up to 25% headroom above that.
		Assert.InRange(go.transform.localScale.x, 1f, 1.25f);
		go.transform.position = new Vector3(0.5f, 0, 0);
		Host.Frame();
		Assert.InRange(go.transform.localScale.x, 2f, 2.5f);
		// A step of 4.5 is past maxSpeed, so the scale must stop at maxScale 3 and not keep
		// growing.
		go.transform.position = new Vector3(5, 0, 0);
		Host.Frame();
		Assert.InRange(go.transform.localScale.y, 3f, 3.75f);
	}

	[Fact]
	public void ChristmasParticlesFollowSessionCrashAndContinueWhileEnabled()
	{
		var go = Scene.Inactive();
		var particles = go.AddComponent<ParticleSystem>();
		go.AddComponent<ChristmasCarParticles>().With("particles", new[] { particles });
		go.SetActive(true);
		GameplayManager.OnSessionStarted();
		Assert.True(particles.isPlaying);
		GameplayManager.OnPlayerCrash();
		Assert.False(particles.isPlaying);
		GameplayManager.OnContinueUsed();
		Assert.True(particles.isPlaying);
		GameplayManager.OnPlayerCrash();
		// Once disabled, session events must no longer start the particles.
		go.SetActive(false);
		GameplayManager.OnSessionStarted();
		Assert.False(particles.isPlaying);
	}

	[Fact]
	public void DebugKeyForcePushesAlongTheIndicatorsForward()
	{
		var indicator = new GameObject().transform;
		indicator.forward = new Vector3(1, 0, 0);
		var go = Scene.Inactive();
		go.AddComponent<Rigidbody>();
		go.AddComponent<DebugKeyForce>().With("forceIndicator", indicator);
		go.SetActive(true);
		Host.Frames(2);
		Assert.True(go.transform.position.x > 0);
		Assert.Equal(0f, go.transform.position.y);
		Assert.Equal(0f, go.transform.position.z);
	}

	[Fact]
	public void DebugModeDestroysItsObjectOutsideDebugBuilds()
	{
		// This object is added while the variable is unset and must survive the same frame.
		var kept = new GameObject();
		kept.AddComponent<DebugMode>();
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "false");
		try
		{
			var removed = new GameObject();
			removed.AddComponent<DebugMode>();
			Host.Frame();
			Assert.True(removed == null);
			Assert.False(kept == null);
		}
		finally
		{
			// Clear the variable so later tests in this process don't run as a non-debug build.
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		}
	}

	[Fact]
	public void TweakSinCitySetsShaderValuesAndRoadColors()
	{
		var car = new Material(Shader.Find("Custom/SinCityCar")) { name = "Car" };
		var road = new Material(Shader.Find("Unlit/Color")) { name = "Road" };
		var stripe = new Material(Shader.Find("Unlit/Color")) { name = "RoadStripe" };
		new GameObject().AddComponent<MeshRenderer>().materials = new[] { car, road, stripe };
		var tweak = new GameObject().AddComponent<TweakSinCity>();
		tweak.config = new List<TweakSinCity.Vars> { new TweakSinCity.Vars { shaderNamePart = "ALL", Bright = 2, C1 = 5 }, new TweakSinCity.Vars { shaderNamePart = "sincity", Bright = 0.5f, C1 = 3, ISSephia = true } };
		tweak.updateAllBr = true;
		tweak.roadColor = Color.red;
		tweak.roadStripsColor = Color.blue;
		Host.Frame();
		Assert.Equal(2f, car.GetFloat("_Bright"));
		// With updateAllBr set, _Bright keeps the "ALL" value, while _C1 and _ISSephia take the
		// entry that matches the shader name.
		Assert.Equal(3f, car.GetFloat("_C1"));
		Assert.Equal(1f, car.GetFloat("_ISSephia"));
		Assert.Equal(Color.red, road.color);
		Assert.Equal(Color.blue, stripe.color);
	}

	[Fact]
	public void LeagueCarsDbLoadsOnceAndAnswersFromTheList()
	{
		var db = DBs.LeagueCarsDB;
		Assert.Same(db, DBs.LeagueCarsDB);
		Assert.True(db.IsLeagueCar(CarDefinitions.CarEnum.Car14));
		Assert.Equal(2, db.GetTier(CarDefinitions.CarEnum.Car14));
		Assert.False(db.IsLeagueCar(CarDefinitions.CarEnum.Car1));
		// Cars not on the list report tier 0.
		Assert.Equal(0, db.GetTier(CarDefinitions.CarEnum.Car1));
	}
}
