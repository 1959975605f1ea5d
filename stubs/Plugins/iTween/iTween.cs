// Stand-in for iTween: each tween jumps to its end value at once (a looping one stays where it began).
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        linear,
        easeOutQuint,
    }

    public enum LoopType
    {
        none,
        pingPong,
    }

    /// <summary>Ends at the object's current position, so nothing moves.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = IsLocal(args);
        Vector3 p = local ? target.transform.localPosition : target.transform.position;
        p.x = Arg(args, "x", p.x);
        p.y = Arg(args, "y", p.y);
        p.z = Arg(args, "z", p.z);
        SetPosition(target, p, local);
    }

    /// <summary>Moves by x/y/z; a loop (pingPong) returns to the start, so it stays.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        object loop = Find(args, "looptype");
        if (loop != null && !LoopType.none.Equals(loop))
        {
            return;
        }
        bool local = IsLocal(args);
        Vector3 p = local ? target.transform.localPosition : target.transform.position;
        p.x += Arg(args, "x", 0f);
        p.y += Arg(args, "y", 0f);
        p.z += Arg(args, "z", 0f);
        SetPosition(target, p, local);
    }

    /// <summary>A shake ends where it began.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
    }

    static void SetPosition(GameObject target, Vector3 p, bool local)
    {
        if (local)
        {
            target.transform.localPosition = p;
        }
        else
        {
            target.transform.position = p;
        }
    }

    static bool IsLocal(Hashtable args)
    {
        object v = Find(args, "islocal");
        return v != null && Convert.ToBoolean(v);
    }

    static float Arg(Hashtable args, string key, float otherwise)
    {
        object v = Find(args, key);
        return v == null ? otherwise : Convert.ToSingle(v);
    }

    /// <summary>iTween reads its keys without regard to case.</summary>
    static object Find(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
        {
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase))
            {
                return e.Value;
            }
        }
        return null;
    }
}
