/*
 * Drives the game from text commands. Main registers the scene builders, loads MainMenu and steps
 * once. It then passes each standard-input line to Commands.Execute and writes any non-empty
 * result, until Engine.HasQuit turns true or input ends. Commands maps the first word of a line to
 * an action: a UI click or text entry, a touch, timed frame steps, application pause or focus
 * messages, or a host-side network event. Many of these commands call Engine.Step so their effects
 * have run before the next line is read. The "show" command prints a text snapshot of the scene,
 * its UI, its cells and the tagged objects near the camera.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.CellComponents;
using UnityEngine;
using UnityEngine.UI;

// Plays the Unity player's part: registers the scenes and prefabs, loads MainMenu and reads one
// command a line from standard input.
internal static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel("MainMenu");
        Engine.Step();
        string line;
        // The loop stops on a quit or when ReadLine returns null at the end of input; the quit
        // check comes first, so no line is read after a quit.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output.Length > 0)
            {
                Console.Write(output);
            }
        }
    }
}

internal static class Commands
{
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    // Runs one command and returns what it prints.
    public static string Execute(string line)
    {
        // Empty entries are dropped, so "click   PlayButton" still gives two words, and a blank
        // line gives none and prints nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "name":
                // If several active fields carry this name, the last one in Engine.Active's order
                // gets the text.
                var field = Engine.Active<InputField>().LastOrDefault(f => f.name == "NameInputField");
                if (field == null)
                {
                    return "no name field\n";
                }
                // The text is everything after "name " in the trimmed line, inner spaces kept:
                // "name Ann Lee" sets "Ann Lee", while "name" alone is four characters long and
                // clears the field.
                field.text = line.Trim().Length > 4 ? line.Trim().Substring(5) : "";
                return "";
            case "click":
                // Only an enabled button with exactly this object name is clicked, so the names
                // given in Scenes are the ones a command uses, as in "click PlayButton".
                var button = Engine.Active<Button>().FirstOrDefault(b => b.name == words[1] && b.enabled);
                if (button == null)
                {
                    return "no button " + words[1] + "\n";
                }
                button.onClick.Invoke();
                Engine.Step();
                return "";
            case "touch":
                // Finger 0 is placed at the given screen point; a later touch moves it, and
                // "release" ends it.
                Input.SetTouch(0, new Vector2(Number(words[1]), Number(words[2])));
                Engine.Step();
                return "";
            case "release":
                Input.EndTouch(0);
                Engine.Step();
                return "";
            case "wait":
                // Steps frames until the elapsed time reaches the given seconds. The 0.001 margin
                // keeps float rounding from adding a frame: with a deltaTime of 0.02, "wait 0.1"
                // steps at 0, 0.02, 0.04, 0.06 and 0.08, then stops at about 0.1, which is at
                // least 0.099.
                for (float time = 0; time < Number(words[1]) - 0.001f; time += Time.deltaTime)
                {
                    Engine.Step();
                }
                return "";
            case "pause":
            case "resume":
                // One message serves both commands, with true for pause and false for resume.
                Engine.SendToAll("OnApplicationPause", words[0] == "pause");
                Engine.Step();
                return "";
            case "focus":
            case "blur":
                Engine.SendToAll("OnApplicationFocus", words[0] == "focus");
                Engine.Step();
                return "";
            case "server":
                // "up" brings the in-process server online and any other word takes it down, which
                // drops a live connection in PhotonNetwork.ServerOnline.
                PhotonNetwork.ServerOnline = words[1] == "up";
                return "";
            case "player":
                if (!PhotonNetwork.connected || Application.loadedLevelName != "Game")
                {
                    return "no game to join\n";
                }
                // The form is "player <name> <area> <x> <y>", and the cell is placed at z 0.
                AddPlayer(words[1], Number(words[2]), new Vector3(Number(words[3]), Number(words[4]), 0));
                Engine.Step();
                return "";
            case "eaten":
                // Sends Kill to every cell this client owns, as if all of them had been eaten.
                foreach (var cell in UnityEngine.Object.FindObjectsOfType<Cell>().Where(c => c.photonView.isMine))
                {
                    cell.photonView.RPC("Kill", PhotonTargets.All);
                }
                Engine.Step();
                return "";
            case "seed":
                UnityEngine.Random.InitState(int.Parse(words[1], Invariant));
                return "";
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command " + words[0] + "\n";
        }
    }

    private static float Number(string word)
    {
        // The invariant culture makes "1.5" parse the same under any system locale.
        return float.Parse(word, Invariant);
    }

    // Another client joins and its first cell arrives at the given place with the given area.
    private static void AddPlayer(string name, float area, Vector3 position)
    {
        var player = PhotonNetwork.AddRemotePlayer(name);
        PhotonNetwork.InstantiateFor(player, "CellGroup", Vector3.zero, Quaternion.identity, new object[] { "0.5 0.5 0.5" });
        var cell = PhotonNetwork.InstantiateFor(player, "Cell", position, Quaternion.identity, null);
        // The RPC runs at once on the new cell, so its area is set before the next frame.
        cell.GetComponent<PhotonView>().RPC("SetArea", PhotonTargets.All, area);
    }

    private static string Show()
    {
        var text = new StringBuilder();
        text.AppendLine("scene " + Application.loadedLevelName);
        foreach (var label in Engine.Active<Text>().Where(t => t.enabled && t.text.Length > 0))
        {
            text.AppendLine("text " + label.name + ": " + label.text);
        }
        foreach (var field in Engine.Active<InputField>().Where(f => f.enabled))
        {
            text.AppendLine("field " + field.name + ": " + field.text);
        }
        var buttons = Engine.Active<Button>().Where(b => b.enabled).Select(b => b.name).ToList();
        if (buttons.Count > 0)
        {
            text.AppendLine("buttons " + string.Join(" ", buttons));
        }
        foreach (var cell in UnityEngine.Object.FindObjectsOfType<Cell>())
        {
            var owner = cell.photonView.owner;
            // A cell with no owner shows "-"; the area is printed with one decimal place.
            text.AppendLine(string.Format(Invariant, "cell {0} {1} area {2:F1}", owner == null ? "-" : owner.name, cell.transform.position, cell.Area));
        }
        var camera = Camera.main;
        if (camera != null)
        {
            Vector3 centre = camera.transform.position;
            // orthographicSize is half the view's height, and width is the half-width: a size of
            // 10 with a 16:9 aspect gives about 17.78, and objects on the edge are still listed.
            float height = camera.orthographicSize, width = height * camera.aspect;
            foreach (var tag in new[] { "Pellet", "CellPellet", "Virus" })
            {
                foreach (var transform in Engine.Active<Transform>().Where(t => t.CompareTag(tag)))
                {
                    Vector3 position = transform.position;
                    if (Mathf.Abs(position.x - centre.x) <= width && Mathf.Abs(position.y - centre.y) <= height)
                    {
                        text.AppendLine(tag.ToLowerInvariant() + " " + position);
                    }
                }
            }
            text.AppendLine(string.Format(Invariant, "camera {0} size {1:F2}", centre, camera.orthographicSize));
        }
        return text.ToString();
    }
}
