// Stand-in for the Game scene: engine scenes aren't written here, so this builds in code only what the scripts look
// up, with blank sprites for the art. The example and the tests register it as "Game".
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameScene {

	public static void Build() {
		var scripts = Make("Scripts", "Scripts", null, 0, 0, 0);
		// GamePlay first, so its Start clears the run before GeneralHandler's Start may pause it.
		scripts.AddComponent<GamePlay>();
		GeneralHandler handler = scripts.AddComponent<GeneralHandler>();
		scripts.AddComponent<AppstoreHandler>();
		scripts.AddComponent<GoogleAnalyticsV4>();
		scripts.AddComponent<AnalyticsHandler>();
		handler.Continue = Art("Continue");
		handler.Stop = Art("Stop");
		handler.PlaySprite = Art("Play");
		handler.CanBuyButtonSprite = Art("CanBuy");
		handler.CantBuyButtonSprite = Art("CantBuy");
		handler.CanBuyColor = new Color(0, 1, 0, 1);
		handler.CantBuyColor = new Color(1, 0, 0, 1);

		GameObject camera = Make("Main Camera", "MainCamera", null, -2.15f, 0, -10);
		camera.AddComponent<Camera>();
		GameObject collector = Make("GarbageCollector", "GarbageCollector", camera, 0, 0, 0);
		collector.AddComponent<CameraHandler>();
		BoxCollider2D collectorBox = Box(collector, 1, 20);
		collectorBox.offset = new Vector2(-19, 0);
		collectorBox.isTrigger = true;
		GameObject stop = Make("Stop", "Continue", camera, 8, 4, 1);
		stop.AddComponent<SpriteRenderer>().sprite = handler.Stop;
		stop.AddComponent<CircleCollider2D>().radius = 0.5f;
		handler.DistanceGUI = Text(camera, "DistanceGUI", -6, 4);
		handler.TopGUI = Text(camera, "TopGUI", -6, 3.5f);
		handler.MoneyGUI = Text(camera, "MoneyGUI", -6, 3);

		Make("Map", "Map", null, 0, 0, 0);
		handler.MapDesign = Design("MapDesign");
		handler.MapDesign2 = Design("MapDesign2");
		handler.MapPartsFrom1 = Roads(1);
		handler.MapPartsFrom2 = Roads(2);
		handler.MapPartsFrom3 = Roads(3);
		handler.MapPartsFrom4 = Roads(4);
		handler.Cars = new[] {
			Car("thecar", "The Car", "Steady", "Cheap to run", 0),
			Car("jeep", "Jeep", "Rough roads", "High wheels", 150),
			Car("truck", "Truck", "Heavy", "Strong engine", 12000),
		};

		handler.GameEnd = Prefab("GameEnd", "GameEnd");
		Text(handler.GameEnd, "GameOver", 0, 2);
		Text(handler.GameEnd, "GUIDistance", 0, 1);
		Text(handler.GameEnd, "GUICoins", 0, 0);
		GameObject sound = Buttons(handler.GameEnd, -2, "Restart", "VideoAd", "Garage", "Leaderboard", "Share", "Sound")[5];
		Make("SoundOn", "Untagged", sound, 0, 0, -1).AddComponent<SpriteRenderer>();
		Make("SoundOff", "Untagged", sound, 0, 0, -1).AddComponent<SpriteRenderer>();

		handler.Garage = Prefab("Garage", "GarageObject");
		Text(handler.Garage, "CarTitle", 0, 2);
		Text(handler.Garage, "CarDetail1", 0, 1.5f);
		Text(handler.Garage, "CarDetail2", 0, 1);
		Text(handler.Garage, "CarPrice", 2, -1);
		Buttons(handler.Garage, -3, "Left", "GetCoins", "Back", "BuyPlay", "Right")[3].GetComponent<SpriteRenderer>().sprite = handler.PlaySprite;

		handler.GetCoinsWindow = Prefab("GetCoinsWindow", "GetCoinsObject");
		Buttons(handler.GetCoinsWindow, 1, "Buy1", "Buy2", "Buy3", "Buy4", "Buy5");
		GameObject videoAd = Buttons(handler.GetCoinsWindow, -2, "Restore", "VideoAd", "Back")[1];
		Make("VideoAdOff", "Untagged", videoAd, 0, 0, -1).AddComponent<SpriteRenderer>();

		handler.GetMoreCoins = Picture("GetMoreCoins", "GetMoreCoins");
		handler.PurchaseFailed = Picture("PurchaseFailed", "Untagged");
		handler.PurchaseVerified = Picture("PurchaseVerified", "Untagged");
		handler.Purchaser = Prefab("Purchaser", "Purchaser");
		handler.Purchaser.AddComponent<Purchaser>();

		handler.CrossPromotionGo = Prefab("CrossPromotion", "CrossPromotion");
		CrossPromotion crossPromotion = handler.CrossPromotionGo.AddComponent<CrossPromotion>();
		crossPromotion.LoadingCrossPromo = Picture("LoadingCrossPromo", "CrossPromo");
		crossPromotion.TapToContinue = Picture("TapToContinue", "TapToContinue");
		handler.CrossPromotionGo.AddComponent<Leaderboard>();
		handler.CrossPromotionGo.AddComponent<HeyZapHandler>();
		handler.CrossPromotionGo.AddComponent<NativeShare>();
		handler.CrossPromotionGo.AddComponent<AudioSource>();

		foreach (GameObject prefab in new[] { handler.GameEnd, handler.Garage, handler.GetCoinsWindow, handler.Purchaser, handler.CrossPromotionGo })
			Engine.Prefab(prefab);
	}

	static GameObject Make(string name, string tag, GameObject parent, float x, float y, float z) {
		var made = new GameObject(name) { tag = tag };
		made.transform.SetParent(parent?.transform);
		made.transform.localPosition = new Vector3(x, y, z);
		return made;
	}

	/// <summary>Kept out of the scene until Instantiate clones it; the caller takes it out when built.</summary>
	static GameObject Prefab(string name, string tag) => Make(name, tag, null, 0, 0, 0);

	static GameObject Picture(string name, string tag) {
		GameObject picture = Make(name, tag, null, 0, 0, 0);
		picture.AddComponent<SpriteRenderer>();
		return Engine.Prefab(picture);
	}

	static Sprite Art(string name) => new Sprite { name = name };

	static BoxCollider2D Box(GameObject on, float width, float height) {
		BoxCollider2D box = on.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	static GameObject Text(GameObject parent, string tag, float x, float y) {
		GameObject text = Make(tag, tag, parent, x, y, -1);
		text.AddComponent<GUIText>();
		return text;
	}

	/// <summary>A row of buttons, each with its tag, a sprite and a collider, 2.5 units apart.</summary>
	static GameObject[] Buttons(GameObject parent, float y, params string[] tags) {
		var buttons = new GameObject[tags.Length];
		for (int i = 0; i < tags.Length; i++) {
			buttons[i] = Make(tags[i], tags[i], parent, 2.5f * i - 1.25f * (tags.Length - 1), y, -1);
			buttons[i].AddComponent<SpriteRenderer>();
			Box(buttons[i], 2, 1);
		}
		return buttons;
	}

	/// <summary>Three Background tiles spanning 61.2, each with a collider at its right edge.</summary>
	static GameObject Design(string name) {
		GameObject design = Make(name, "Untagged", null, 0, 0, 5);
		for (int i = 0; i < 3; i++) Box(Make("Background", "Background", design, 20.4f * i, 0, 0), 0.2f, 1).offset = new Vector2(10.2f, -4);
		return design;
	}

	/// <summary>Road pieces starting at this height, one for each ending height a step away, with three coins each.</summary>
	static GameObject[] Roads(int from) {
		var parts = new List<GameObject>();
		for (int to = Math.Max(1, from - 1); to <= Math.Min(4, from + 1); to++) {
			GameObject road = Make("Road" + from + to, "MapRoad", null, 0, 0, 0);
			road.AddComponent<MapRoad>().EndingHeight = to;
			Box(road, 9.12f, 1).offset = new Vector2(0, -3);
			for (int i = -1; i <= 1; i++) {
				GameObject coin = Make("Coin", "Untagged", road, 3 * i, 2, 0);
				coin.AddComponent<SpriteRenderer>();
				CircleCollider2D coinCollider = coin.AddComponent<CircleCollider2D>();
				coinCollider.radius = 0.3f;
				coinCollider.isTrigger = true;
				coin.AddComponent<CoinPickUpHandler>();
			}
			parts.Add(Engine.Prefab(road));
		}
		return parts.ToArray();
	}

	static GameObject Car(string marketName, string displayName, string specialty1, string specialty2, int price) {
		GameObject car = Make(marketName, "Car", null, 0, 0, 0);
		Rigidbody2D body = car.AddComponent<Rigidbody2D>();
		body.mass = 0.5f;
		body.drag = 2;
		Box(car, 2, 1);
		CarHandler carHandler = car.AddComponent<CarHandler>();
		carHandler.minForce = 10;
		carHandler.maxForce = 50;
		carHandler.increasing = 1.1f;
		carHandler.decreasing = 0.9f;
		carHandler.Body = Make("Body", "Untagged", car, 0, 0, 0);
		carHandler.Body.AddComponent<SpriteRenderer>();
		carHandler.FrontWheels = Wheels(car, "FrontWheels", 0.8f);
		carHandler.BackWheels = Wheels(car, "BackWheels", -0.8f);
		CarDetails details = car.AddComponent<CarDetails>();
		details.CarMarketName = marketName;
		details.CarDisplayName = displayName;
		details.CarSpecialty1 = specialty1;
		details.CarSpecialty2 = specialty2;
		details.CarCoinPrice = price;
		details.CarPicture = Picture(marketName + "Picture", "Untagged");
		return Engine.Prefab(car);
	}

	static GameObject Wheels(GameObject car, string name, float x) {
		GameObject wheels = Make(name, "Wheels", car, x, -0.5f, 0);
		wheels.AddComponent<Rigidbody2D>().mass = 0.5f;
		wheels.AddComponent<HingeJoint2D>();
		wheels.AddComponent<CircleCollider2D>().radius = 0.4f;
		return wheels;
	}
}
