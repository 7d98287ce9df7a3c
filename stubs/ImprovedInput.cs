// Stand-in for the ImprovedInput library: a registered keybind and whether its key went down in this frame.
using UnityEngine;

namespace ImprovedInput
{
    public class PlayerKeybind
    {
        public string Id, Mod, Name;
        public KeyCode KeyboardPreset, GamepadPreset;

        public static PlayerKeybind Register(string id, string mod, string name, KeyCode keyboardPreset, KeyCode gamepadPreset) =>
            new() { Id = id, Mod = mod, Name = name, KeyboardPreset = keyboardPreset, GamepadPreset = gamepadPreset };
    }

    public static class CustomInputExt
    {
        public static bool JustPressed(this Player player, PlayerKeybind key) => Input.GetKeyDown(key.KeyboardPreset) || Input.GetKeyDown(key.GamepadPreset);
    }
}
