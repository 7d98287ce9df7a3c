// Stand-in for the ImprovedInput library: a registered keybind and whether its key went down in this frame.
using UnityEngine;

namespace ImprovedInput
{
    public class PlayerKeybind
    {
        public KeyCode KeyboardPreset, GamepadPreset;

        public static PlayerKeybind Register(string id, string mod, string name, KeyCode keyboardPreset, KeyCode gamepadPreset) =>
            new() { KeyboardPreset = keyboardPreset, GamepadPreset = gamepadPreset };
    }

    public static class CustomInputExt
    {
        public static bool JustPressed(this Player player, PlayerKeybind key) => Input.GetKeyDown(key.KeyboardPreset) || Input.GetKeyDown(key.GamepadPreset);
    }
}
