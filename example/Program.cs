// The start: does the engine's part. It creates the objects that live across scenes, loads the menu,
// then turns typed commands (one a line) into taps, touches, waits and device events, a frame each.
using System;
using System.Globalization;
using UnityEngine;

// The program's arguments become the package names that the bridge reports as installed when
// CheckIsPackageInstalled asks.
AlleTro.Bridge.InstalledPackages.AddRange(args);
Scenes.Register();
Scenes.CreateLasting();
Application.LoadLevel("MainMenu");
Engine.Step();
Engine.Step();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Trim comes first so that leading spaces do not make an empty command. Split with a count of
    // 2 cuts at the first space only, so the argument keeps its own spaces: "click Play Again"
    // gives the command "click" and the argument "Play Again". A blank line gives the command "",
    // which the empty case skips.
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "click":
            GameObject target = GameObject.Find(argument);
            if (target != null)
                UICamera.Click(target);
            else
                Console.WriteLine("no " + argument + " here");
            break;
        // "touch left" starts a touch at a quarter of the screen width. Any other argument,
        // including none, starts it at three quarters.
        case "touch": Input.BeginTouch(argument == "left" ? Screen.width * 0.25f : Screen.width * 0.75f); break;
        case "release": Input.EndTouches(); break;
        // The invariant culture makes "wait 1.5" read the same in every locale. Text that is not a
        // number throws, and nothing here catches it.
        case "wait": Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
        // Any argument other than "yes" answers no. The same holds for "front" below: anything
        // else is a side hit.
        case "answer": AlleTro.Bridge.Answer(argument == "yes"); break;
        case "badge": AlleTro.Bridge.ReceiveBadge(int.Parse(argument)); break;
        case "hit": Scenes.Hit(argument == "front"); break;
        case "pause":
        case "resume":
            // Each GameObject has exactly one Transform, so every object found gets the message
            // once. The flag is true for "pause" and false for "resume".
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                t.gameObject.SendMessage("OnApplicationPause", words[0] == "pause");
            break;
        case "load": Application.LoadLevel(argument); break;
        case "show": Show(); break;
        case "": break;
        default: Console.WriteLine("unknown command: " + words[0]); break;
    }
    // Every command runs one frame after it, even an empty or unknown one.
    Engine.Step();
}

// Prints one line for each object found. After the name it adds whatever the object has: the label
// text, the sprite fill and colour, the toggle value, "[off]" for a disabled collider, and the
// camera's field of view. A fill of 0.5 prints as "0.5" and a fill of 1 prints as "1".
static void Show()
{
    foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
    {
        GameObject go = t.gameObject;
        string text = "  " + go.name;
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        UIToggle toggle = go.GetComponent<UIToggle>();
        Collider collider = go.GetComponent<Collider>();
        Camera camera = go.GetComponent<Camera>();
        if (label != null) text += " \"" + label.text + "\"";
        if (sprite != null) text += " fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + " colour " + sprite.color;
        if (toggle != null) text += " value " + toggle.value;
        if (collider != null && !collider.enabled) text += " [off]";
        if (camera != null) text += " fov " + camera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture);
        Console.WriteLine(text);
    }
}
