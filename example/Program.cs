/*
 * Drives the game from a text console. It first hooks SceneBuilder onto scene loads, creates the
 * launch object, runs one frame and prints the scene. Then it reads one command per line, and
 * every command except quit is followed by one more 1/30 s step of game time. A click invokes the
 * handler of an active button found by name. A drag presses the mouse at a fixed stick centre,
 * steps a frame, then moves the mouse along an angle, and the mouse stays held until release. Look
 * prints the active texts, input fields and buttons, and each live hole's state.
 */
using System;
using System.Globalization;
using System.Linq;
using BlackHole;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The host: plays the engine's part at 30 frames a second of game time and starts the game.
    /// Commands: click NAME, drag ANGLE [POWER], release, wait SECONDS, look, quit.
    /// </summary>
    public static class Program
    {
        const float Frame = 1 / 30f;
        static readonly Vector3 _stickCentre = new Vector3(200, 300, 0);

        public static void Main()
        {
            // Subscribed before the launch object exists, so every scene loaded from here on,
            // except "game", gets its objects from SceneBuilder.
            SceneManager.sceneLoaded += SceneBuilder.OnSceneLoaded;
            new GameObject("GameLaunch").AddComponent<GameLaunch>();
            Host.Step(Frame);
            Look();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                // Parses word i with the invariant culture, so "1.5" reads the same on any locale.
                // A missing word gives the default, and a non-numeric word throws FormatException,
                // which is not caught here.
                float Number(int i, float otherwise) => words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : otherwise;
                switch (words[0])
                {
                    case "click":
                        // FindObjectsOfType returns only active objects, so a button on a hidden
                        // panel is reported as "no active button". When names repeat, the first
                        // match is taken.
                        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
                        Console.WriteLine(button == null ? "no active button " + words[1] : "clicked " + words[1]);
                        button?.onClick.Invoke();
                        break;
                    case "drag":
                        float radians = Number(1, 0) * Mathf.Deg2Rad;
                        // The press and the move land on separate frames: press at the centre,
                        // step, then move.
                        Input.SetMouse(true, _stickCentre);
                        Host.Step(Frame);
                        // The offset is 100 units times the power. For example, "drag 90 2" gives
                        // (cos 90°, sin 90°) * 200, so the mouse goes to (200, 500, 0).
                        Input.SetMouse(true, _stickCentre + new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0) * 100 * Number(2, 1));
                        break;
                    case "release":
                        Input.SetMouse(false, _stickCentre);
                        break;
                    case "wait":
                        Host.Wait(Number(1, 1));
                        break;
                    case "look":
                        Look();
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine("commands: click NAME, drag ANGLE [POWER], release, wait SECONDS, look, quit");
                        break;
                }
                Host.Step(Frame);
            }
        }

        /// <summary> The active texts and buttons, and each hole's state. </summary>
        static void Look()
        {
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.text.Length > 0))
            {
                Console.WriteLine($"  {text.name}: {text.text}");
            }
            foreach (InputField input in Object.FindObjectsOfType<InputField>())
            {
                Console.WriteLine($"  {input.name}: {input.text}");
            }
            Console.WriteLine("  buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.name)));
            // The bool conversion of a Unity object drops destroyed players.
            foreach (BasePlayer player in PlayerPool.GetPlayers().Where(p => p))
            {
                // Eaten takes precedence over playing, so a dead hole never shows as playing.
                string state = player.IsDead ? "eaten" : player.IsGameStart ? "playing" : "waiting";
                Console.WriteLine($"  hole {player.name} ({player.PlayerName}): level {player.HoleLevel}, score {player.Score}, at {player.transform.position}, {state}");
            }
        }
    }
}
