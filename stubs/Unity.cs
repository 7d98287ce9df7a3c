// Stand-in for the Unity engine: the maths types, Random and the keys the host says went down this frame.
namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public readonly float magnitude => (float)System.Math.Sqrt(x * x + y * y);
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
}

public struct Color(float r, float g, float b, float a = 1f)
{
    public float r = r, g = g, b = b, a = a;
    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator +(Color a, Color b) => new(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
    public static Color operator /(Color a, float d) => new(a.r / d, a.g / d, a.b / d, a.a / d);
    /// <summary>
    /// Compares all four floats exactly, unlike Unity, where Color equality allows tiny
    /// differences.
    /// </summary>
    public static bool operator ==(Color a, Color b) => (a.r, a.g, a.b, a.a) == (b.r, b.g, b.b, b.a);
    public static bool operator !=(Color a, Color b) => !(a == b);
    public override readonly string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public static class Mathf
{
    /// <summary>
    /// Throws when min is greater than max, through System.Math.Clamp, unlike Unity's Mathf.Clamp,
    /// which does not throw.
    /// </summary>
    public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
    public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
}

public static class Random
{
    static readonly System.Random random = new();
    /// <summary>
    /// Never returns 1, unlike Unity's Random.value, which can.
    /// </summary>
    public static float value => (float)random.NextDouble();
    public static float Range(float min, float max) => min + (max - min) * value;
    public static int Range(int min, int max) => random.Next(min, max);
}

public enum KeyCode { C = 99, Joystick2Button1 = 371 }

public static class Input
{
    public static readonly System.Collections.Generic.HashSet<KeyCode> keysDown = [];
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}
