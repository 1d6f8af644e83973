// The start. Unity would load the scene and run its player loop; this host builds the scene, runs two frames so
// that every Start has run, then reads the player's, the physics' and the editor's actions from standard input,
// one a line, echoing each:
//   frames N | swipe X1 Y1 X2 Y2 | touch NAME [N] | click NAME [N] | send NAME MESSAGE [ARG] | state | restart | # comment
// `send` passes on the editor's and the scene wiring's messages only, so no start can skip the shop.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "blob-example-" + Environment.ProcessId);
Launch();

string[] sendable = { "OnDrawGizmos", "Randomize", "RandomizeIterated", "SpawnStuff", "SelectEnvironmentKit", "ClickTheActiveButton" };
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine("> " + line);
    int index = words.Length > 2 && int.TryParse(words[2], out int n) ? n : 0;
    switch (words[0])
    {
        case "frames":
            Engine.Frames(int.Parse(words[1]));
            break;
        case "swipe":
            Player.Swipe(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]));
            break;
        case "touch" when Player.Find(words[1], index) is GameObject target:
            Player.Touch(target);
            break;
        case "click" when Player.Find(words[1], index) is GameObject button:
            Player.Click(button);
            break;
        case "send" when Array.IndexOf(sendable, words[2]) < 0:
            Console.WriteLine(words[2] + " is not the editor's or the scene wiring's: not sent");
            break;
        case "send" when Player.Find(words[1]) is GameObject receiver:
            receiver.SendMessage(words[2], words.Length < 4 ? null : int.TryParse(words[3], out int arg) ? arg : words[3]);
            break;
        case "state":
            State();
            break;
        case "restart":
            Engine.Clear();
            Launch();
            break;
    }
}
Directory.Delete(Application.persistentDataPath, true);

static void Launch()
{
    Scene.Build();
    Engine.Frames(2);
}

static void State()
{
    GameManager game = GameManager.Instance;
    Rigidbody2D body = game.blob.GetComponent<Rigidbody2D>();
    Console.WriteLine($"state: coins {game.Coins}, level {game.CurrentLevel}, target {game.GetTargetHeight()}, " +
        $"skin {game.SelectedSkinId}, blob at {game.blob.transform.position}, velocity {body.velocity}, mass {body.mass:0.00}, " +
        $"time scale {Time.timeScale:0.00}, camera height {Camera.main.transform.position.y:0.00}");
}
