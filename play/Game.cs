// The example: plays the host's part that the Unity engine and its inspector play for the game's
// scripts. It builds the scene, wires the scripts' public fields, and runs frames at 60 a second
// from commands typed on standard input; the stand-in prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Build lays a floor under each of these three spots, and the tests expect the player at each
    /// in turn; the floor loop below works out why the body rests exactly at a spot's height.
    /// </summary>
    static readonly Vector3 StartSpot = new Vector3(15.64f, 10.94f, 10.91f);
    static readonly Vector3 JumpscareSpot = new Vector3(-28.27f, 18.73f, 1.19f);
    static readonly Vector3 DungeonSpot = new Vector3(-35.71152f, 16.62f, -12.28955f);
    /// <summary>
    /// Floors get this layer and groundMask is 1 &lt;&lt; 8 = 256, so Physics.CheckSphere counts
    /// only the floors; the boxes made by Box keep layer 0.
    /// </summary>
    const int GroundLayer = 8;

    public static GameObject Player;
    public static GameObject PlayerCamera;

    /// <summary>
    /// How many numbers each command must carry; Run answers Usage to any other word or any other
    /// count.
    /// </summary>
    static readonly Dictionary<string, int> ArgumentCounts = new Dictionary<string, int>
    {
        ["click"] = 0, ["e"] = 0, ["mouse"] = 2, ["walk"] = 3, ["wait"] = 1
    };
    const string Usage = "commands: click | e | mouse DX DY | walk H V SECONDS | wait SECONDS";

    /// <summary>
    /// Reads commands until standard input ends and prints the status after each; one Step runs
    /// first, so every behaviour's Start has run before the first status is printed.
    /// </summary>
    public static void Main()
    {
        Build();
        Engine.Step();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
    }

    /// <summary>The scene, wired as Unity's inspector would; its frames have not run yet.</summary>
    public static MatchStrike Build()
    {
        Engine.Reset();
        Player = new GameObject("Player");
        Player.transform.position = StartSpot;
        CharacterController controller = Player.AddComponent<CharacterController>();
        PlayerMovement movement = Player.AddComponent<PlayerMovement>();
        MatchStrike match = Player.AddComponent<MatchStrike>();
        movement.controller = controller;
        // groundCheck hangs 1 m below the body, which is where CharacterController puts the feet.
        movement.groundCheck = Child("groundCheck", -1).transform;
        movement.groundMask = 1 << GroundLayer;

        // The camera child sits 0.6 m above the body, so it moves and turns with Player through
        // the transform hierarchy.
        PlayerCamera = Child("playerCamera", 0.6f);
        Camera camera = PlayerCamera.AddComponent<Camera>();
        MouseLook look = PlayerCamera.AddComponent<MouseLook>();
        look.playerBody = Player.transform;
        look.mouseSensitivtyRevert = 60;
        ButtonPress button = PlayerCamera.AddComponent<ButtonPress>();
        button.PlayerCamera = camera;
        // Each box from Box lies 2 m from the camera, its near face 1.75 m away, inside this reach
        // of 3.
        button.RayCastDistance = 3;

        match.playerMovementScript = movement;
        match.mouseLookScript = look;
        match.Player = Player;
        match.playerCamera = camera;
        match.matchLight = new GameObject("matchLight").AddComponent<Light>();
        match.subtitle = new GameObject("subtitle").AddComponent<TMP_Text>();
        // Yaws follow Status's measure: the tests find the player at yaw 90 once frames run,
        // facing the radio, so a turn of 90 faces the key at 180 and a turn of -45 faces the bar
        // door at 45.
        match.lanternObject = Box("lanternObject", "trig_lantern", 0);
        match.keyObject = Box("keyObject", "trig_key", 180);
        Box("radio", "trig_radio", 90);
        Box("exitDoor", "trig_exitdoor", 270);
        Box("barDoor", "trig_bardoor", 45);
        Box("button", "button", 135);
        // The audio sources, the clips and the UI objects, each named as its field is.
        foreach (FieldInfo field in typeof(MatchStrike).GetFields())
        {
            // GetFields returns only public fields, so private ones stay unset.
            if (field.FieldType == typeof(AudioClip)) field.SetValue(match, new AudioClip { name = field.Name });
            if (field.FieldType == typeof(AudioSource)) field.SetValue(match, new GameObject(field.Name).AddComponent<AudioSource>());
            // The null check keeps the objects set above, Player, lanternObject and keyObject,
            // instead of replacing them with bare ones.
            if (field.FieldType == typeof(GameObject) && field.GetValue(match) == null) field.SetValue(match, new GameObject(field.Name));
        }

        foreach (Vector3 spot in new[] { StartSpot, JumpscareSpot, DungeonSpot })
        {
            // Each floor's top is 1 m below its spot, and CharacterController stands the feet, 1 m
            // below the body, on that top: for StartSpot the top is 10.94 - 1.5 + 0.5 = 9.94, and
            // the body rests at 10.94.
            GameObject floor = new GameObject("floor") { layer = GroundLayer };
            floor.transform.position = spot - new Vector3(0, 1.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        }
        return match;
    }

    static GameObject Child(string name, float height)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = Player.transform;
        child.transform.localPosition = new Vector3(0, height, 0);
        return child;
    }

    /// <summary>A 0.5 m box 2 m from the start spot at camera height, in the direction of yaw.</summary>
    static GameObject Box(string name, string tag, float yaw)
    {
        GameObject box = new GameObject(name) { tag = tag };
        // Player has no rotation yet, so the camera stands at StartSpot plus 0.6 m up; yaw 0 adds
        // (0, 0, 2) and yaw 90 adds (2, 0, 0).
        box.transform.position = PlayerCamera.transform.position + Quaternion.Euler(0, yaw, 0) * new Vector3(0, 0, 2);
        box.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        return box;
    }

    /// <summary>Runs one typed command and tells where the player then stands, or what the commands take.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that does not parse becomes NaN, so the finite check below refuses it;
        // InvariantCulture makes a dot the decimal mark whatever the machine's culture.
        float[] numbers = words.Skip(1).Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.NaN).ToArray();
        // Usage comes back for an empty line, an unknown command, a wrong count of numbers, or any
        // NaN or infinity, and then no frame runs.
        if (words.Length == 0 || ArgumentCounts.TryGetValue(words[0], out int count) == false || numbers.Length != count || numbers.All(float.IsFinite) == false)
        {
            return Usage;
        }
        // Clicks, keys and mouse moves last one frame; walk and wait run their seconds in 1/60 s
        // frames, rounded: wait 0.5 gives 30 frames, wait 0.02 gives 1.2, so 1, and wait 0.005
        // gives 0, so nothing runs.
        int frames = count == 0 || words[0] == "mouse" ? 1 : (int)Math.Round(numbers[count - 1] / Time.deltaTime);
        for (int frame = 0; frame < frames; frame++)
        {
            if (words[0] == "click") Input.buttonsDown.Add("Fire1");
            if (words[0] == "e") Input.keysDown.Add("e");
            if (words[0] == "mouse")
            {
                Input.axes["Mouse X"] = numbers[0];
                Input.axes["Mouse Y"] = numbers[1];
            }
            if (words[0] == "walk")
            {
                Input.axes["Horizontal"] = numbers[0];
                Input.axes["Vertical"] = numbers[1];
            }
            Engine.Step();
        }
        return Status();
    }

    static string Status()
    {
        // Yaw comes from the body's forward and pitch from the camera's: forward (1, 0, 0) gives
        // atan2(1, 0) = 90, and -90 becomes 270 through the + 360 and % 360.
        Vector3 body = Player.transform.forward, view = PlayerCamera.transform.forward;
        double yaw = (Math.Atan2(body.x, body.z) * 180 / Math.PI + 360) % 360;
        // Looking down gives a negative forward y and so a positive pitch; the clamp keeps
        // rounding past ±1 from making Asin return NaN.
        double pitch = -Math.Asin(Math.Clamp(view.y, -1, 1)) * 180 / Math.PI;
        if (pitch == 0) pitch = 0; // prints 0.0, not -0.0
        return FormattableString.Invariant($"t={Time.time:0.00} position={Player.transform.position} yaw={yaw:0.0} pitch={pitch:0.0}");
    }
}
