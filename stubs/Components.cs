// Stand-in for the Unity engine (UnityEngine), which no registry serves: camera, light, sound, input,
// dice, clock and cursor, with only the members that the game's scripts and the example call. With no
// screen or speaker here, the light and sound write a line for each change that a player would notice.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
    }

    public class Light : Component
    {
        float rangeValue;

        public float range
        {
            get => rangeValue;
            set
            {
                if (value != rangeValue) Engine.Say(gameObject.name, FormattableString.Invariant($"range {value}"));
                rangeValue = value;
            }
        }
    }

    /// <summary>A blank placeholder: a name and no sound.</summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        bool muteValue;

        public bool mute
        {
            get => muteValue;
            set
            {
                if (value != muteValue) Engine.Say(gameObject.name, value ? "muted" : "unmuted");
                muteValue = value;
            }
        }

        public void Play() => Engine.Say(gameObject.name, "Play");

        public void Stop() => Engine.Say(gameObject.name, "Stop");

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Engine.Say(gameObject.name, "PlayOneShot " + clip.name + (volumeScale == 1 ? "" : FormattableString.Invariant($" x{volumeScale}")));
    }

    /// <summary>Buttons, keys and axes, fed by the host for one frame.</summary>
    public static class Input
    {
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly HashSet<string> keysDown = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        internal static void Clear()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            axes.Clear();
        }
    }

    public static class Random
    {
        static readonly System.Random dice = new System.Random();

        /// <summary>A whole number from min up to, and not including, max.</summary>
        public static int Range(int min, int max) => dice.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime { get; } = 1f / 60;
        public static float time { get; internal set; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }
}
