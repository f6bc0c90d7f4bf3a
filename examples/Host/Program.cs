// The start: plays the engine's part for the game's scripts. It builds scenes "1", "2" and "4" when they load,
// runs frames, and takes one command a line from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main()
	{
		var host = new Host(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			host.Execute(line);
	}
}

public class Host
{
	readonly TextWriter output;

	public Host(TextWriter output)
	{
		this.output = output;
		SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
		SceneManager.LoadScene("1");
		EngineLoop.RunFor(1f);
	}

	public void Execute(string line)
	{
		try
		{
			Command(line);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		EngineLoop.RunFor(1f);
	}

	void Command(string line)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
		switch (words.FirstOrDefault())
		{
			case null:
				break;
			case "tap":
				Click(Scenes.wiring.FirstOrDefault(w => Usable(w.button) && w.method == words[1] && (words.Length < 3 || w.arg == words[2])).button, rest);
				break;
			case "press":
				Click(Object.FindObjectsOfType<Button>().Where(Usable).OrderBy(b => Label(b) == rest ? 0 : 1).FirstOrDefault(b => Label(b).Contains(rest)), rest);
				break;
			case "drag":
				Drag(Slot(words[1]), Slot(words[2]));
				break;
			case "type":
				InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == words[1]);
				if (field)
					field.text = words.Length > 2 ? words[2] : string.Empty;
				else
					output.WriteLine("no field " + words[1]);
				break;
			case "push":
				if (!OneSignal.OpenNewestNotification())
					output.WriteLine("no notification for this device");
				break;
			case "wait":
				EngineLoop.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
	}

	static bool Usable(Button button)
	{
		return button && button.gameObject.activeInHierarchy && button.enabled && button.interactable;
	}

	static string Label(Button button)
	{
		return string.Join(" ", button.GetComponentsInChildren<Text>().Select(t => t.text));
	}

	void Click(Button button, string what)
	{
		if (button)
			button.onClick.Invoke();
		else
			output.WriteLine("no button for " + what);
	}

	static Slot Slot(string name)
	{
		if (name.StartsWith("p"))
			return LetterPad.instance.slots[int.Parse(name.Substring(1))].GetComponent<Slot>();
		return Object.FindObjectOfType<Grid>().cells[int.Parse(name)].GetComponent<Slot>();
	}

	void Drag(Slot from, Slot to)
	{
		DragHandler tile = from.GetComponentsInChildren<DragHandler>().FirstOrDefault();
		if (!tile || !tile.enabled)
		{
			output.WriteLine("nothing to drag from " + from.name);
			return;
		}
		var pointer = new PointerEventData();
		Input.mousePosition = from.transform.position;
		tile.OnBeginDrag(pointer);
		Input.mousePosition = to.transform.position;
		tile.OnDrag(pointer);
		EngineLoop.RunFrame();
		to.OnDrop(pointer);
		tile.OnEndDrag(pointer);
	}

	void Show()
	{
		output.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0 && t.GetComponentInParent<LetterButton>() == null))
			output.WriteLine(text.name + ": " + text.text.Replace('\n', ' '));
		if (SceneManager.GetActiveScene().name != "4" || ModelHelper.model == null)
			return;
		for (int row = 0; row < 9; row++)
			output.WriteLine(new string(ModelHelper.model.cells.Skip(row * 9).Take(9).Select(Cell).ToArray()));
		output.WriteLine("pad " + string.Concat(LetterPad.instance.slots.Select(s => s.GetComponentInChildren<LetterButton>()?.GetLetter() ?? "_")));
	}

	static char Cell(Cell cell)
	{
		if (cell.value.Length > 0)
			return cell.value[0];
		return cell.state == global::Cell.State.Obstacle ? '#' : cell.state == global::Cell.State.Star ? '*' : cell.state == global::Cell.State.Corner ? '+' : '.';
	}
}
