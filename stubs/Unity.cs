// stand-in for the Unity engine
using System.Collections;

namespace UnityEngine;

public class Object
{
    private static int next;
    private readonly int id = ++next;

    public int GetInstanceID() => id;
}

public class GameObject { public int layer; }

public class MonoBehaviour : Object
{
    public GameObject gameObject = new();

    // no frames: runs the coroutine through at once
    public void StartCoroutine(IEnumerator routine) { while (routine.MoveNext()) { } }
}

/// <summary>
/// Moves only when callers add to it; Unity advances it each frame.
/// </summary>
public static class Time { public static float time; }
