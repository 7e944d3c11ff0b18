// The host: sets up the scenes, loads "Splash" and plays the commands read from standard input,
// one a line, echoing each, until the input ends or the game quits. "mobile" as an argument builds
// the player and camera for touch input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Setup registers the scenes by name, so it runs before "Splash" is loaded.
            Game.Setup(args.Contains("mobile"));
            Application.LoadLevel("Splash");
            // Reading stops at the end of input or once Application.quitting is set. Each line is
            // echoed first, so the output interleaves commands with their results.
            for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
            {
                Console.WriteLine("> " + line);
                // Empty entries are dropped, so repeated spaces do no harm, and a blank line
                // yields no words and is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // An exception from a command, such as a missing word, a bad number or an unknown
                // object, is printed, and the loop moves on to the next line.
                try
                {
                    if (words.Length > 0) run(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }

        static void run(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    Engine.Run(number(words[1]));
                    break;
                case "send":
                    // StartScripts is called before each send. The target is found with
                    // GameObject.Find, so it must be active, unlike the targets of "where" and
                    // "state".
                    Engine.StartScripts();
                    send(GameObject.Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]), words[2], words.ElementAtOrDefault(3));
                    break;
                case "key":
                    Input.Press(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "axis":
                    // Every word but the last forms the axis name and the last is the value, so
                    // "axis Mouse X 0.5" sets "Mouse X" to 0.5.
                    Input.SetAxis(string.Join(" ", words[1..^1]), number(words[^1]));
                    break;
                case "touch":
                    UICamera.currentTouch.delta = new Vector2(number(words[1]), number(words[2]));
                    break;
                case "state":
                    // The third word is the animator layer and the rest form the state name, so
                    // "state Player 0 Take Down" plays "Take Down" on layer 0.
                    find(words[1]).GetComponent<Animator>().Play(string.Join(" ", words[3..]), int.Parse(words[2]));
                    break;
                case "show":
                    show();
                    break;
                case "where":
                    GameObject go = find(words[1]);
                    Console.WriteLine(go.name + " at " + go.transform.position + ", rotation " + go.transform.eulerAngles
                        + (go.activeInHierarchy ? ", active" : ", inactive"));
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "0.5" reads the same under any locale.
        /// </summary>
        static float number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Searches every scene object by exact name, inactive ones included, and returns the first
        /// match.
        /// </summary>
        static GameObject find(string name) =>
            Engine.sceneObjects.FirstOrDefault(go => go.name == name) ?? throw new ArgumentException("no object " + name);

        // The argument is the name of an active object where the method takes one, else a number.
        static void send(GameObject target, string method, string argument)
        {
            // The parameter type comes from the first component type that has the method.
            var receiver = target.GetComponents<MonoBehaviour>().Select(b => Engine.Method(b.GetType(), method)).FirstOrDefault(m => m != null)
                ?? throw new ArgumentException(target.name + " has no " + method);
            if (argument == null)
            {
                target.SendMessage(method);
                return;
            }
            Type type = receiver.GetParameters()[0].ParameterType;
            // For a GameObject parameter the argument is looked up by name among active objects.
            // Any other type is converted from the number, so "2.7" sent to an int becomes 3,
            // because Convert rounds.
            target.SendMessage(method, type == typeof(GameObject) ? GameObject.Find(argument) : Convert.ChangeType(number(argument), type));
        }

        static void show()
        {
            Console.WriteLine("scene " + Engine.sceneName + ", timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
            // Only active objects are listed. Fills use the "0.##" format, so 0.333 prints as 0.33
            // and 1 prints as 1.
            foreach (GameObject go in Engine.sceneObjects.Where(o => o.activeInHierarchy))
            {
                foreach (UILabel label in go.GetComponents<UILabel>()) Console.WriteLine("  " + go.name + ": " + label.text);
                foreach (UISprite sprite in go.GetComponents<UISprite>())
                {
                    Console.WriteLine("  " + go.name + " fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
