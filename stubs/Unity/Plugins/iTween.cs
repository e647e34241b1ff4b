// Replacement for the iTween plug-in: tweens run over time as a component on their target
// (ValueTo calls onupdate on onupdatetarget each frame; MoveTo, ScaleBy, RotateBy, LookTo,
// ShakePosition; loops). A new tween replaces a running one of the same kind on that object. Every
// ease type runs linearly.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, spring, easeInBack, easeOutBack, easeInElastic, easeOutElastic }
    public enum LoopType { none, loop, pingPong }

    string kind;
    Hashtable args;
    float duration, elapsed;
    LoopType loop;
    object from, to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
    public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, "scale", args);
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, "rotate", args);
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Engine.Happened.Add("shaken " + Engine.PathOf(target));
        Launch(target, "shake", args);
    }
    public static void LookTo(GameObject target, Vector3 looktarget, float time) => Launch(target, "look", Hash("looktarget", looktarget, "time", time));

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind)
            {
                running.enabled = false;
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only time and looptype are read at launch; delay and oncomplete are never read, so a
        // tween starts at once and sends no completion message, unlike iTween.
        tween.duration = Convert.ToSingle(args["time"] ?? 1f);
        tween.loop = args["looptype"] is LoopType l ? l : LoopType.none;
    }

    float Number(string key) => args[key] == null ? 0f : Convert.ToSingle(args[key]);

    void Start()
    {
        switch (kind)
        {
            case "value":
                (from, to) = (args["from"], args["to"]);
                break;
            case "move":
                from = (bool?)args["islocal"] == true ? transform.localPosition : transform.position;
                to = (Vector3)args["position"];
                break;
            case "scale":
                from = transform.localScale;
                to = Vector3.Scale(transform.localScale, (Vector3)args["amount"]);
                break;
            case "rotate":
                from = transform.localEulerAngles;
                to = transform.localEulerAngles + new Vector3(Number("x"), Number("y"), Number("z")) * 360f;
                break;
            case "shake":
                from = transform.localPosition;
                to = new Vector3(Number("x"), Number("y"), Number("z"));
                break;
            case "look":
                from = transform.rotation;
                to = Quaternion.LookRotation((Vector3)args["looktarget"] - transform.position);
                break;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Math.Min(1f, elapsed / duration) : 1f;
        Apply(t);
        if (t < 1f)
            return;
        if (loop == LoopType.none)
        {
            enabled = false;
            Destroy(this);
            return;
        }
        elapsed = 0;
        if (loop == LoopType.pingPong)
            (from, to) = (to, from);
    }

    void Apply(float t)
    {
        switch (kind)
        {
            // ValueTo casts from and to as Vector2, so a float, Vector3 or Color tween throws
            // InvalidCastException here, while iTween would pass that type to onupdate.
            case "value":
                (args["onupdatetarget"] as GameObject ?? gameObject).SendMessage((string)args["onupdate"], Vector2.Lerp((Vector2)from, (Vector2)to, t));
                break;
            case "move":
                if ((bool?)args["islocal"] == true)
                    transform.localPosition = Vector3.Lerp((Vector3)from, (Vector3)to, t);
                else
                    transform.position = Vector3.Lerp((Vector3)from, (Vector3)to, t);
                break;
            case "scale":
                transform.localScale = Vector3.Lerp((Vector3)from, (Vector3)to, t);
                break;
            case "rotate":
                transform.localEulerAngles = Vector3.Lerp((Vector3)from, (Vector3)to, t);
                break;
            case "shake":
                Vector3 amount = (Vector3)to * (1f - t);
                transform.localPosition = (Vector3)from + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));
                break;
            case "look":
                transform.rotation = Quaternion.Slerp((Quaternion)from, (Quaternion)to, t);
                break;
        }
    }
}
