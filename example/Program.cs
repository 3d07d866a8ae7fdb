// The start: plays the engine's part. It opens the menu scene and reads commands, one a line,
// until "quit" or the end of the input; an empty line steps one frame. PlayerPrefs are kept in
// game.prefs, so a second start continues the saved game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: (empty line) | frames N | key K | hold K | release K | axis NAME V | mouse X Y | tap PATH METHOD [ARG] | type PATH TEXT | set PATH V | click PATH | drag FROM TO | hover PATH [off] | send PATH MESSAGE [ARG] | show PATH | room NAME MAX PLAYERS | player NAME | cut | quit";

    public static void Main(string[] args)
    {
        // With the invariant culture, float.Parse and the printed vectors use a dot as the decimal
        // separator on any machine, so "axis Horizontal 0.5" reads the same everywhere.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start();
        // The first command-line argument, when given, names the prefs file in place of
        // game.prefs.
        PlayerPrefs.UseFile(args.Length > 0 ? args[0] : "game.prefs");
        Console.WriteLine(Help);
        string line;
        // The loop ends when input runs out, because ReadLine returns null, or on a line that
        // trims to "quit"; that word is checked here and never reaches Run's switch.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                // A failing command, such as a bad number, a missing word or an unknown object,
                // prints its message after "? " and the loop goes on with the next line.
                Console.WriteLine("? " + e.Message);
            }
            // Prefs are saved after every line, failed ones included, so stopping the process
            // between commands keeps the state so far.
            PlayerPrefs.Save();
        }
    }

    public static void Run(string line)
    {
        string[] words = Words(line);
        string command = words.Length > 0 ? words[0] : "";
        // rest is the line after the command word. Example: "type NameField My Room" gives command
        // "type" and rest "NameField My Room".
        string rest = line.Length > command.Length ? line.Substring(command.Length).Trim() : "";
        switch (command)
        {
            // An empty line yields no words, so command is "" and exactly one frame is stepped.
            case "":
                EngineHost.Step();
                break;
            case "frames":
                EngineHost.Step(int.Parse(words[1]));
                break;
            case "key":
                // "key" presses and steps one frame at once, while "hold" and "release" only
                // change the key's state and leave stepping to later lines.
                EngineHost.Press(Key(words[1]));
                EngineHost.Step();
                break;
            case "hold":
                EngineHost.Hold(Key(words[1]));
                break;
            case "release":
                EngineHost.Release(Key(words[1]));
                break;
            case "axis":
                // The axis name is everything before the last space, with quotes trimmed, and the
                // value is what follows. So "axis Mouse X 2" and "axis "Mouse X" 2" both give name
                // "Mouse X" and value 2.
                EngineHost.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')).Trim('"'), float.Parse(rest.Substring(rest.LastIndexOf(' ') + 1)));
                break;
            case "mouse":
                EngineHost.SetMouse(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
                break;
            case "tap":
                Tap(Object(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "type":
                InputField field = Object(words[1]).GetComponent<InputField>();
                // The text is rest with the path's length cut off and trimmed. Example: "type a/b
                // My Room" leaves "My Room"; with no text after the path the field is cleared to
                // "".
                if (field.interactable)
                    field.text = words.Length > 2 ? rest.Substring(words[1].Length).Trim() : "";
                else
                    Console.WriteLine("(not interactable)");
                break;
            case "set":
                Transform target = Object(words[1]);
                Slider slider = target.GetComponent<Slider>();
                Dropdown dropdown = target.GetComponent<Dropdown>();
                // A Slider is tried first, otherwise the object is taken as a Dropdown whose value
                // is an int index. The listeners are invoked explicitly after the value is set,
                // which reaches handlers such as those Scenes.BuildMenu attaches.
                if (slider != null)
                {
                    slider.value = float.Parse(words[2]);
                    slider.onValueChanged.Invoke(slider.value);
                }
                else
                {
                    dropdown.value = int.Parse(words[2]);
                    dropdown.onValueChanged.Invoke(dropdown.value);
                }
                break;
            case "click":
                // Every component that handles pointer clicks gets the same click, each with a
                // fresh event that carries no dragged object.
                foreach (IPointerClickHandler handler in Object(words[1]).GetComponents<IPointerClickHandler>())
                {
                    handler.OnPointerClick(Pointer(null));
                }
                break;
            case "drag":
                Drag(Object(words[1]).GetComponent<Slot>(), Object(words[2]).GetComponent<Slot>());
                break;
            case "hover":
                // The ItemData may sit on the object or below it, so a slot's path reaches the
                // item it holds; any third word, such as "off", sends the exit instead of the
                // enter.
                ItemData item = Object(words[1]).GetComponentInChildren<ItemData>();
                if (words.Length > 2)
                    item.OnPointerExit(Pointer(null));
                else
                    item.OnPointerEnter(Pointer(null));
                break;
            case "send":
                Send(Object(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "show":
                Show(Object(words[1]), "");
                break;
            case "room":
                PhotonNetwork.AddRoom(words[1], int.Parse(words[2]), int.Parse(words[3]));
                break;
            case "player":
                PhotonPlayer remote = PhotonNetwork.AddRemotePlayer(words[1]);
                // A remote player gets an avatar only while the game scene is loaded; in the menu
                // it is only added to the player list.
                if (remote != null && EngineHost.SceneName == Scenes.Game)
                {
                    // The avatar is owned by the remote player and renamed after it, so paths such
                    // as "Alice/PlayerText" find it. The buffered calls set its name and skin
                    // index 0.
                    GameObject avatar = PhotonNetwork.InstantiateAs(remote, "Player", Vector3.zero, Quaternion.identity);
                    avatar.name = words[1];
                    avatar.GetComponent<PhotonView>().RPC("SetPlayerName", PhotonTargets.AllBuffered, words[1]);
                    avatar.GetComponent<PhotonView>().RPC("UpdateSkinColor", PhotonTargets.AllBuffered, 0);
                }
                break;
            case "cut":
                PhotonNetwork.CutConnection();
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    // At most four words, the last one the rest of the line; a word in double quotes may hold spaces ("My Player").
    static string[] Words(string line)
    {
        List<string> words = new List<string>();
        string rest = line.Trim();
        while (rest.Length > 0)
        {
            // After three words the fourth takes the whole rest. A quoted word ends just after its
            // closing quote. An unclosed quote or a last word with no space gives -1 or 0, and the
            // check below turns that into the rest's length. Example: "player "My Player"" gives
            // "player" and then "My Player".
            int end = words.Count == 3 ? rest.Length : rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
            if (end <= 0)
                end = rest.Length;
            words.Add(rest.Substring(0, end).Trim('"'));
            rest = rest.Substring(end).Trim();
        }
        return words.ToArray();
    }

    static KeyCode Key(string name)
    {
        // Matching ignores case, so "space" gives KeyCode.Space; an unknown name throws, and Main
        // prints the message.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static Transform Object(string path)
    {
        // Throwing here stops the command before any step works on a missing object, and the
        // message names the path.
        Transform found = Scenes.Find(path);
        if (found == null)
            throw new ArgumentException("no object " + path);
        return found;
    }

    static PointerEventData Pointer(GameObject dragged)
    {
        // Each call makes a new event on the current EventSystem; only Drag sets the dragged
        // object.
        return new PointerEventData(EventSystem.current) { pointerDrag = dragged };
    }

    public static void Drag(Slot from, Slot to)
    {
        // The slot's item is dragged with the usual sequence: begin, drop on the target, then end.
        // With no target the drag still begins and ends, as if the item were let go outside any
        // slot.
        ItemData item = from.ItemData;
        PointerEventData data = Pointer(item.gameObject);
        item.OnBeginDrag(data);
        if (to != null)
            to.OnDrop(data);
        item.OnEndDrag(data);
    }

    static void Tap(Transform target, string method, string arg)
    {
        foreach (Component component in target.GetComponents<Component>())
        {
            // Only public methods are searched, and the parameter count must be 0 without an
            // argument and 1 with one. The first component in GetComponents order that has such a
            // method wins.
            MethodInfo info = Array.Find(component.GetType().GetMethods(), m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (info == null)
                continue;
            object value = null;
            if (arg != null)
            {
                Type type = info.GetParameters()[0].ParameterType;
                // A Component parameter takes arg as an object path and uses that object's
                // component of the parameter's type. Any other type is converted from the text,
                // for example "3" to an int.
                value = typeof(Component).IsAssignableFrom(type) ? Object(arg).GetComponent(type) : Convert.ChangeType(arg, type);
            }
            info.Invoke(component, value == null ? null : new object[] { value });
            return;
        }
        throw new ArgumentException("no method " + method);
    }

    static void Send(Transform target, string message, string arg)
    {
        // With no argument, null is sent.
        object value = arg;
        if (message.StartsWith("OnCollision"))
            value = new Collision { transform = Object(arg), contacts = new ContactPoint[] { new ContactPoint { normal = Vector3.up } } };
        else if (message.StartsWith("OnTrigger"))
            value = Object(arg).GetComponent<Collider>();
        else if (arg == "true" || arg == "false")
            value = arg == "true";
        else if (arg != null)
            value = int.Parse(arg);
        // Example: "send Player OnTriggerEnter Gathering/Tree" sends the Tree's Collider to every
        // OnTriggerEnter on the Player.
        target.SendMessage(message, value);
    }

    static void Show(Transform target, string indent)
    {
        // Inactive objects are still listed, marked "(inactive)".
        string line = indent + target.name + (target.gameObject.activeSelf ? "" : " (inactive)");
        foreach (Component component in target.GetComponents<Component>())
        {
            // Each component adds through its first matching branch only. A plain Transform prints
            // world position and Euler angles; a RectTransform prints nothing.
            if (component is Text)
                line += " text=\"" + ((Text)component).text + "\"" + (((Text)component).enabled ? "" : "(off)");
            else if (component is InputField)
                line += " field=\"" + ((InputField)component).text + "\"";
            else if (component is Image)
                line += " image=" + ((Image)component).sprite + (((Image)component).enabled ? "" : "(off)") + " " + ((Image)component).color;
            else if (component is Transform && !(component is RectTransform))
                line += " at " + target.position + " turned " + target.eulerAngles;
            else if (component is Animation)
                line += " animation=" + ((Animation)component).playing;
            else if (component is Animator)
                line += " triggers=" + string.Join(",", ((Animator)component).triggers);
            else if (component is AudioSource)
                line += " played=" + ((AudioSource)component).lastPlayed + " (" + ((AudioSource)component).playCount + ")";
            else if (component is Rigidbody)
                line += " velocity=" + ((Rigidbody)component).velocity;
            else if (component is Renderer)
                line += " material=" + ((Renderer)component).material + " offset=" + ((Renderer)component).material.mainTextureOffset;
            else if (component is ItemData && ((ItemData)component).Item != null)
                line += " item=" + ((ItemData)component).Item.name + "x" + ((ItemData)component).Item.stack;
        }
        Console.WriteLine(line);
        // Children are printed depth first, each level indented two more spaces.
        foreach (Transform child in target)
        {
            Show(child, indent + "  ");
        }
    }
}
