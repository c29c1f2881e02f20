// Stand-in for the Unity player: loads the game's scene (gameScene) on the engine stand-in, runs it on
// the simulated clock and reads typed lines, printing the screen as text after each one.
//   tap NAME            taps the active button of that name
//   send OBJECT METHOD  Unity's SendMessage: a public method with no arguments on the named object
//   wait SECONDS        lets simulated time pass
//   screen              prints the screen
//   quit                ends the program as Application.Quit does
// Options: --prefs FILE (PlayerPrefs file), --size WIDTHxHEIGHT (screen), --mp URL (multiplayer service).
using UnityEngine;

string prefs = "PlayerPrefs.txt";
string size = "1080x1920";
string mpURL = "http://127.0.0.1:5080/";
for (int i = 0; i + 1 < args.Length; i += 2)
{
	if (args[i] == "--prefs") prefs = args[i + 1];
	else if (args[i] == "--size") size = args[i + 1];
	else if (args[i] == "--mp") mpURL = args[i + 1];
}
string[] wh = size.Split('x');

EngineHost.Reset();
EngineHost.PrefsPath = prefs;
Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), true);
EngineHost.LoadScene(() => gameScene.build(mpURL));
EngineHost.Step(EngineHost.FrameTime);
Console.WriteLine(EngineHost.ScreenText());

string line;
while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
{
	string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	Console.WriteLine("> " + line.Trim());
	switch (words[0])
	{
		case "tap":
			if (words.Length < 2 || !EngineHost.Tap(words[1]))
				Console.WriteLine("no active button named " + (words.Length < 2 ? "" : words[1]));
			EngineHost.Step(EngineHost.FrameTime);
			break;
		case "send":
			if (words.Length < 3 || !EngineHost.Send(words[1], words[2]))
				Console.WriteLine("no active object with that method");
			EngineHost.Step(EngineHost.FrameTime);
			break;
		case "wait":
			EngineHost.Step(words.Length < 2 ? 1f : float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "screen":
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("commands: tap NAME, send OBJECT METHOD, wait SECONDS, screen, quit");
			continue;
	}
	Console.WriteLine(EngineHost.ScreenText());
}
EngineHost.End();
