// The start host: does Unity's part for the game's scripts on the stand-in engine. It starts with
// the main menu, then reads the player's commands from standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// The builders must be registered first, because Engine.Load looks a scene's builder up by
		// name.
		Scenes.Register();
		Engine.Load("UIMainMenu");
		string line;
		// The loop ends at the end of input, or once the game has called Application.Quit, which
		// sets Engine.quit.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so a blank line gives no words and is skipped without a
			// message.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				// Run returns false only when the first word names no command.
				if (words.Length > 0 && !Run(words))
					Console.WriteLine("unknown command: " + line);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException
				|| e is ArgumentException || e is NullReferenceException)
			{
				// A bad number, an unknown key name, a missing word or a control missing from the
				// scene throws here. For example, "slide" in the main menu finds no Slider and
				// throws a NullReferenceException.
				Console.WriteLine("can't do that here: " + line);
			}
		}
	}

	static bool Run(string[] words)
	{
		// Each call parses the word when it is used, so a missing or bad word fails only for the
		// command that reads it.
		Func<int, float> number = i => float.Parse(words[i]);
		switch (words[0])
		{
			case "frames":
				// The count is parsed again on every pass, and the loop stops early if the game
				// quits during a frame.
				for (int i = 0; i < number(1) && !Engine.quit; i++)
					Engine.Frame();
				return true;
			case "click":
				return Click(words[1], words.Skip(2).Select(float.Parse).ToArray());
			case "slide":
				Scenes.Find<Slider>().value = number(1);
				return true;
			case "press":
				Input.held.Add(Enum.Parse<KeyCode>(words[1]));
				return true;
			case "release":
				Input.held.Remove(Enum.Parse<KeyCode>(words[1]));
				return true;
			case "point":
				Input.mousePosition = new Vector3(number(1), number(2), 0);
				return true;
			case "show":
				Show();
				return true;
		}
		return false;
	}

	// A button press: the public method NAME of the behaviour that has it.
	static bool Click(string name, float[] numbers)
	{
		// The first object in scene order wins, and only methods declared on the behaviour's own
		// class count; inherited ones are ignored.
		foreach (MonoBehaviour behaviour in Engine.objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
		{
			MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (method == null)
				continue;
			ParameterInfo[] parameters = method.GetParameters();
			// Each parameter takes the number at its own index; a Quaternion parameter takes three
			// numbers as Euler angles. For example, "click rotate 0 0 90" passes
			// Quaternion.Euler(0, 0, 90), and "click OnLevelClick 3" passes the float 3 converted
			// to an int.
			object[] args = parameters.Select((p, i) => p.ParameterType == typeof(Quaternion)
				? Quaternion.Euler(numbers[i], numbers[i + 1], numbers[i + 2])
				: Convert.ChangeType(numbers[i], p.ParameterType)).ToArray();
			object result = method.Invoke(behaviour, args);
			if (method.ReturnType != typeof(void))
				Console.WriteLine(result);
			return true;
		}
		Console.WriteLine("no behaviour here has " + name);
		// True even when nothing matched, so Main does not also print "unknown command".
		return true;
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject o in Engine.objects)
		{
			Text text = o.GetComponent<Text>();
			AudioSource sound = o.GetComponent<AudioSource>();
			Console.WriteLine(o.name + (o.activeSelf ? " active" : " inactive") + " at " + o.transform.position
				+ " turned " + o.transform.eulerAngles + (text ? " text \"" + text.text + "\"" : "")
				+ (sound && sound.isPlaying ? " playing" : ""));
		}
		Console.WriteLine("isLevelFailed " + GamePlayValues.isLevelFailed + ", islevelCompleted " + GamePlayValues.islevelCompleted);
		Console.WriteLine("PlayerPrefs " + string.Join(", ", PlayerPrefs.store.Select(p => p.Key + " " + p.Value)));
	}
}
