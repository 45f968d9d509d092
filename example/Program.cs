// The engine's part: loads the Game scene, then reads commands, one a line, and after each prints the screen:
// every GUIText's text and the tags of the buttons that can be tapped. The stand-ins print what they do as it happens.
//   hold N   N frames holding space          wait N   N frames, no input
//   tap TAG  touches the object with the tag  tap      touches an empty spot       quit
using System;
using System.Linq;
using UnityEngine;

Engine.Register("Game", GameScene.Build);
Engine.Load("Game");
Engine.Step();
PrintScreen();
string line;
while ((line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	if (words[0] == "quit") break;
	Console.WriteLine("> " + line.Trim());
	int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
	if (words[0] == "hold" || words[0] == "wait") {
		for (int i = 0; i < frames; i++) Engine.Step(space: words[0] == "hold");
	} else if (words[0] == "tap") {
		if (!Engine.Tap(words.Length > 1 ? words[1] : null)) Console.WriteLine("nothing tagged " + words[1]);
	} else {
		Console.WriteLine("commands: hold N, wait N, tap TAG, tap, quit");
		continue;
	}
	PrintScreen();
}

static void PrintScreen() {
	Console.WriteLine("screen: " + string.Join(" | ", Engine.objects.Select(o => o.GetComponent<GUIText>()).Where(t => t != null && t.text != "").Select(t => t.text.Trim())));
	Console.WriteLine("buttons: " + string.Join(" ", Engine.objects
		.Where(o => o.GetComponent<Collider2D>() is { enabled: true, isTrigger: false } && o.GetComponent<SpriteRenderer>() != null).Select(o => o.tag)));
}
