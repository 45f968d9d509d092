/*
 * Tests for driving: the drive torque ramp, the HUD texts, the camera follow, the endless road
 * with its tiled parallax backgrounds, and coin pickups. Torque reads one frame's effect on the
 * front wheels' rigidbody, and Near compares floats within 0.01.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest {

	/// <summary>The torque one frame applies to the front wheels, read off their angular velocity.</summary>
	static float Torque(bool holding) {
		Rigidbody2D wheels = Car.GetComponent<CarHandler>().FrontWheels.GetComponent<Rigidbody2D>();
		float before = wheels.angularVelocity;
		Engine.Step(space: holding);
		// For example, a change of -0.2 in angular velocity at mass 1 over a 0.02 s frame reads as
		// -10.
		return (wheels.angularVelocity - before) * wheels.mass / Time.deltaTime;
	}

	[Fact]
	public void HoldingGrowsTheDriveTorqueAndReleaseDecaysItToZero() {
		// Holding space grows the torque by 10% per frame from -10; the negative sign drives the
		// car forward, which the positive x velocity confirms.
		Assert.Equal(new[] { -10f, -11f, -12.1f }, new[] { Torque(true), Torque(true), Torque(true) }, new Near());
		Hold(30);
		// After 33 held frames the torque is held at -50.
		Assert.Equal(-50f, Torque(true), 3);
		Assert.True(Car.GetComponent<Rigidbody2D>().velocity.x > 0);

		var released = new List<float> { Torque(false), Torque(false) };
		// On release the sign flips to +50 and then shrinks by 10% per frame.
		Assert.Equal(new[] { 50f, 45f }, released, new Near());
		for (int i = 0; i < 20; i++) released.Add(Torque(false));
		// IndexOf finds the first exact zero. Requiring stop > 2 keeps stop-2 a valid index and
		// shows the decay lasted several frames.
		int stop = released.IndexOf(0f);
		Assert.True(stop > 2 && released.Skip(stop).All(t => t == 0));
		// The torque drops straight to zero after the first value under 10, for example ...10.6,
		// 9.5, 0.
		Assert.True(released[stop - 1] < 10 && released[stop - 2] > 10);
	}

	[Fact]
	public void TheHudFollowsTheRunAndTopOnlyRises() {
		Hold(200);
		float x = Car.transform.position.x;
		Hold(1);
		Wait(1);
		// The HUD shows whole meters because the int cast truncates; for example, 123.7 shows as
		// 123m.
		Assert.Equal("DISTANCE: " + (int)x + "m", Text("DistanceGUI"));
		Assert.Equal("TOP: " + (int)x + "m", Text("TopGUI"));
		Assert.True(GamePlay.isNewHighScore());
		Assert.Equal("COINS: " + GamePlay.GetCoins(), Text("MoneyGUI"));

		// After a restart and 60 frames, TOP keeps the old best and the new distance stays below
		// it, so no high score is flagged.
		int top = GamePlay.GetTopDistance();
		Tap("Continue");
		Tap("Restart");
		Hold(60);
		Assert.Equal("TOP: " + top + "m", Text("TopGUI"));
		Assert.True(GamePlay.GetCurrentDistance() < top);
		Assert.False(GamePlay.isNewHighScore());
	}

	[Fact]
	public void TheCameraKeepsTheCarFiveUnitsLeftOfItsCentre() {
		Hold(150);
		// The camera sits 5 units ahead of the car on x, at y 0 and z -10.
		Assert.Equal(Car.transform.position.x + 5, CameraAt.position.x, 0.1f);
		Assert.Equal(0, CameraAt.position.y);
		Assert.Equal(-10, CameraAt.position.z);
	}

	[Fact]
	public void TheRoadIsEndlessAndTheBackgroundsTile() {
		// Engine.objects order is kept so that the before and after lists can be zipped pairwise.
		List<float> Backgrounds() => Engine.objects.Where(o => o.tag == "Background").Select(o => o.transform.localPosition.x).ToList();
		List<float> before = Backgrounds();
		Hold(2100);

		List<GameObject> road = Engine.objects.Where(o => o.tag == "MapRoad").OrderBy(o => o.transform.position.x).ToList();
		// Five road pieces remain, all past x 100, so the pieces behind the camera were removed.
		Assert.Equal(5, road.Count);
		Assert.True(road[0].transform.position.x > 100, "road starts at " + road[0].transform.position.x + ", camera at " + CameraAt.position.x);
		for (int i = 1; i < 5; i++) {
			Assert.Equal(road[i - 1].transform.position.x + 9.12f, road[i].transform.position.x, 0.01f);
			// The character at index 4 of each piece's name must equal the previous piece's
			// EndingHeight, which keeps neighbouring heights matched.
			Assert.Equal(road[i - 1].GetComponent<MapRoad>().EndingHeight.ToString(), road[i].name.Substring(4, 1));
		}
		float view = CameraAt.position.x;
		// Half a piece is 4.56 units, and the road must reach beyond 8.8 units on each side of the
		// camera.
		Assert.True(road[0].transform.position.x - 4.56f < view - 8.8f && road[4].transform.position.x + 4.56f > view + 8.8f, "the road covers the view");

		List<float> after = Backgrounds();
		// At least one background jumped ahead by 61.2, which is how the tiling shows.
		Assert.Contains(after.Zip(before, (a, b) => a - b), moved => System.Math.Abs(moved - 61.2f) < 0.01f);
		// The two parallax layers follow the camera at 0.8 and 0.9 of its x.
		Assert.Equal(0.8f * CameraAt.position.x, Handler.MapDesign.transform.position.x, 0.1f);
		Assert.Equal(0.9f * CameraAt.position.x, Handler.MapDesign2.transform.position.x, 0.1f);
	}

	[Fact]
	public void ACoinTouchedCountsOnceGrowsFadesAndGoes() {
		// The leftmost coin is the first one the car reaches.
		GameObject coin = Engine.objects.Where(o => o.name == "Coin").OrderBy(o => o.transform.position.x).First();
		for (int i = 0; i < 300 && GamePlay.GetCoins() == 0; i++) Hold(1);
		// The collider is disabled as soon as the coin counts, so the coin cannot count twice. The
		// coin then grows, fades and is removed within 20 frames.
		Assert.False(coin.GetComponent<CircleCollider2D>().enabled);
		float width = coin.transform.localScale.x;
		Wait(5);
		Assert.True(coin.transform.localScale.x > width);
		Assert.True(coin.GetComponent<SpriteRenderer>().color.a < 1);
		Wait(15);
		Assert.DoesNotContain(coin, Engine.objects);
		Assert.Equal(1, GamePlay.GetCoins());
		Assert.Equal(1, GamePlay.GetCurrentlyCollectedCoins());
		Assert.Equal(1, GamePlay.GetInterstitialPlusCoins());
	}

	class Near : IEqualityComparer<float> {
		public bool Equals(float a, float b) => System.Math.Abs(a - b) < 0.01f;
		/// <summary>
		/// Every value hashes to 0, so Equals alone decides whether nearly equal floats match.
		/// </summary>
		public int GetHashCode(float f) => 0;
	}
}
