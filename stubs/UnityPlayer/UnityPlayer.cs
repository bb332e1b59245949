// The start: stands in for the Unity player, the host that loads the first scene and calls the scripts. It builds
// the scene's root objects, runs the frame loop and reads the player's typed commands from standard input, printing
// game-state changes and what goes to the other player.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UnityPlayer
{
    private static GameStateType lastState;
    private static EGameRoomState lastRoomState;

    // The first scene: the canvas tagged MainCanvas, its child Main (FillBg/Fill and ShareScript), and the object
    // holding MainScript, AudioManagerSingleton and PhotonServerScript.
    public static void BuildScene()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "MainCanvas";
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
        GameObject main = new GameObject("Main");
        main.AddComponent<RectTransform>();
        main.transform.SetParent(canvas.transform);
        main.AddComponent<ShareScript>();
        GameObject fillBg = new GameObject("FillBg");
        fillBg.transform.SetParent(main.transform);
        GameObject fill = new GameObject("Fill");
        fill.transform.SetParent(fillBg.transform);
        fill.AddComponent<Image>().fillAmount = 0;
        GameObject gameMain = new GameObject("GameMain");
        gameMain.AddComponent<AudioManagerSingleton>();
        gameMain.AddComponent<MainScript>();
        gameMain.AddComponent<PhotonServerScript>();
    }

    // A click as the event system gives it: pointer-click handlers, the button's onClick, and the OnClick message.
    public static bool Click(string path)
    {
        GameObject go = FindPath(path);
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        // Calls every click handler on this object only. Unity's event system instead sends a
        // raycast hit's click to the nearest object up the parent chain that has a handler.
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(new PointerEventData());
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
        }
        // Unity's event system sends no OnClick message to clicked objects; this stub does, after
        // the handlers and the button's onClick.
        go.SendMessage("OnClick");
        return true;
    }

    public static GameObject FindPath(string path)
    {
        string[] parts = path.Split(new char[] { '/' }, 2);
        GameObject root = GameObject.Find(parts[0]);
        if (root == null || parts.Length == 1)
        {
            return root;
        }
        Transform t = root.transform.Find(parts[1]);
        return t == null ? null : t.gameObject;
    }

    // One line an object: its name, text, input, fill amount below 1, and the sound its AudioSource last played.
    public static void Show(Transform t, string indent)
    {
        string line = indent + t.name;
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            line += " \"" + text.text + "\"";
        }
        InputField input = t.GetComponent<InputField>();
        if (input != null)
        {
            line += " [" + input.text + "]";
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.fillAmount < 1)
        {
            line += " fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        AudioSource audio = t.GetComponent<AudioSource>();
        if (audio != null && audio.clip != null)
        {
            line += " sound " + audio.clip.name + (audio.isPlaying ? " playing" : "") + " volume=" + audio.volume.ToString("0.00", CultureInfo.InvariantCulture);
        }
        Engine.Print(line);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Show(t.GetChild(i), indent + "  ");
            }
        }
    }

    // One frame, then the game-state changes it made.
    public static void Frame()
    {
        Engine.Frame();
        IGameState state = Singleton<GameStateManager>.Instance.GetCurState();
        if (state != null && state.GetStateType() != lastState)
        {
            lastState = state.GetStateType();
            Engine.Print("state: " + lastState);
        }
        GameObject game = GameObject.Find("Game(Clone)");
        EGameRoomState roomState = game == null ? EGameRoomState.empty : game.GetComponent<GameScript>().getGameState();
        if (roomState != lastRoomState)
        {
            lastRoomState = roomState;
            Engine.Print("game: " + roomState);
        }
    }

    private static object ReadValue(string s)
    {
        int i;
        bool b;
        if (int.TryParse(s, out i))
        {
            return i;
        }
        return bool.TryParse(s, out b) ? b : (object)s;
    }

    public static void Main()
    {
        BuildScene();
        Frame();
        Engine.Print("Unity player stand-in ready: wait SECONDS | click PATH | type PATH TEXT | show [PATH] | peer create LEVEL PIN | peer join PIN | peer set KEY VALUE | peer rpc METHOD ARGS... | net drop");
        string input;
        while ((input = Console.ReadLine()) != null)
        {
            string[] w = input.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            Engine.Print("> " + input.Trim());
            if (w[0] == "wait" && w.Length == 2)
            {
                // Advances exactly round(seconds × 60) frames, so wait 0.5 runs 30. Unity's player
                // runs frames by real time instead.
                for (int i = 0; i < Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60); i++)
                {
                    Frame();
                }
                continue;
            }
            if (w[0] == "click" && w.Length == 2)
            {
                if (!Click(w[1]))
                {
                    Engine.Print("no active object " + w[1]);
                }
            }
            else if (w[0] == "type" && w.Length >= 2 && FindPath(w[1]) != null)
            {
                FindPath(w[1]).GetComponent<InputField>().text = string.Join(" ", w, 2, w.Length - 2);
            }
            else if (w[0] == "show")
            {
                GameObject go = FindPath(w.Length > 1 ? w[1] : "Canvas");
                if (go == null)
                {
                    Engine.Print("no object " + w[1]);
                }
                else
                {
                    Show(go.transform, "");
                }
            }
            else if (w[0] == "peer" && w.Length == 4 && w[1] == "create")
            {
                PhotonCloud.PeerCreate(int.Parse(w[2]), w[3]);
            }
            else if (w[0] == "peer" && w.Length == 3 && w[1] == "join")
            {
                PhotonCloud.PeerJoin(w[2]);
            }
            else if (w[0] == "peer" && w.Length == 4 && w[1] == "set")
            {
                PhotonCloud.PeerSet(w[2], ReadValue(w[3]));
            }
            else if (w[0] == "peer" && w.Length >= 3 && w[1] == "rpc")
            {
                object[] args = new object[w.Length - 3];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = ReadValue(w[i + 3]);
                }
                PhotonCloud.PeerRpc(w[2], args);
            }
            else if (input.Trim() == "net drop")
            {
                PhotonCloud.NetDrop();
            }
            else
            {
                Engine.Print("unknown command: " + input.Trim());
                continue;
            }
            // Frames run only here and in wait, so time stands still between commands and after an
            // unknown command. Unity's player keeps running frames.
            Frame();
        }
    }
}
