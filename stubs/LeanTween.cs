// Stand-in for the LeanTween tweening package (LeanTween, LTDescr, LeanTweenType); not the package itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    easeShake,
}

/// <summary>
/// One tween: after delayTime it takes the value from where it then is to the target over time (scaled),
/// once per loop, then calls onComplete once. Easing is linear.
/// </summary>
public class LTDescr
{
    internal GameObject gameObject;
    internal Func<Action<float>> begin;
    internal Action<float> set;
    internal Action onComplete;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal float born = Time.time;
    internal int loops = 1;
    internal bool pingPong;
    internal bool done;

    /// <summary>Callers name the argument onComplete or onCompleteParam; either one is the callback.</summary>
    public LTDescr setOnComplete(Action onComplete = null, Action onCompleteParam = null)
    {
        this.onComplete = onComplete ?? onCompleteParam;
        return this;
    }

    public LTDescr setDelay(float delayTime)
    {
        delay = delayTime;
        return this;
    }

    public LTDescr setRepeat(int repeatNum)
    {
        loops = Math.Max(1, repeatNum);
        return this;
    }

    /// <summary>Each loop runs the other way from the one before.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        this.loops = Math.Max(1, loops);
        return this;
    }

    public LTDescr setLoopClamp() => this;
    public LTDescr setEase(LeanTweenType easeType) => this;
    public LTDescr setEaseInCubic() => this;
    public LTDescr setEaseInBack() => this;
    public LTDescr setEaseOutElastic() => this;
    public LTDescr setEaseOutBounce() => this;
}

/// <summary>
/// Runs the tweens on the engine's frames (after Update). A tween starts counting on the frame after
/// it is made, is dropped silently when its object is destroyed, and its callback's errors are logged.
/// </summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineLoop.AfterUpdate += Update;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) =>
        Add(canvasGroup.gameObject, time, () =>
        {
            float from = canvasGroup.alpha;
            return r => canvasGroup.alpha = from + (to - from) * r;
        });

    public static LTDescr move(GameObject gameObject, Transform to, float time) =>
        Position(gameObject, time, p => to.position);

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Position(gameObject, time, p => to);

    public static LTDescr move(GameObject gameObject, Vector2 to, float time) =>
        Position(gameObject, time, p => new Vector3(to.x, to.y, p.z));

    public static LTDescr moveX(GameObject gameObject, float to, float time) =>
        Position(gameObject, time, p => new Vector3(to, p.y, p.z));

    public static LTDescr moveY(GameObject gameObject, float to, float time) =>
        Position(gameObject, time, p => new Vector3(p.x, to, p.z));

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localPosition, v => t.localPosition = v, p => new Vector3(p.x, to, p.z));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localScale, v => t.localScale = v, s => to);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) =>
        Euler(gameObject, time, e => to);

    public static LTDescr rotateY(GameObject gameObject, float to, float time) =>
        Euler(gameObject, time, e => new Vector3(e.x, to, e.z));

    public static LTDescr rotateZ(GameObject gameObject, float to, float time) =>
        Euler(gameObject, time, e => new Vector3(e.x, e.y, to));

    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Add(null, 0f, () => r => { }).setDelay(delayTime).setOnComplete(callback);

    /// <summary>With no object: whether any tween is pending at all.</summary>
    public static bool isTweening(GameObject gameObject = null) =>
        tweens.Exists(d => gameObject is null || ReferenceEquals(d.gameObject, gameObject));

    /// <summary>Drops the object's pending tweens with their callbacks.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens.FindAll(d => ReferenceEquals(d.gameObject, gameObject)))
        {
            Drop(d);
        }
    }

    /// <summary>Drops every tween (EngineLoop.Reset, between tests).</summary>
    internal static void Reset()
    {
        tweens.ForEach(d => d.done = true);
        tweens.Clear();
    }

    static LTDescr Position(GameObject gameObject, float time, Func<Vector3, Vector3> to)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.position, v => t.position = v, to);
    }

    static LTDescr Euler(GameObject gameObject, float time, Func<Vector3, Vector3> to)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), to);
    }

    /// <summary>From the value at the start to to(start); to is read each frame (a target may move).</summary>
    static LTDescr Tween(GameObject gameObject, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> to) =>
        Add(gameObject, time, () =>
        {
            Vector3 from = get();
            return r => set(from + (to(from) - from) * r);
        });

    static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> begin)
    {
        LTDescr d = new LTDescr { gameObject = gameObject, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static void Drop(LTDescr d)
    {
        d.done = true;
        tweens.Remove(d);
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done || d.born == Time.time)
            {
                continue;
            }
            if (d.gameObject is not null && d.gameObject == null)
            {
                Drop(d);
                continue;
            }
            d.elapsed += Time.deltaTime;
            float run = d.elapsed - d.delay;
            if (run < 0f)
            {
                continue;
            }
            // A small tolerance so float frame steps that add up to the duration count as reaching it.
            bool end = run + 1e-4f >= d.time * d.loops;
            int loop = end ? d.loops - 1 : (int)(run / d.time);
            float r = end ? 1f : run / d.time - loop;
            Try(() =>
            {
                d.set ??= d.begin();
                d.set(d.pingPong && loop % 2 == 1 ? 1f - r : r);
            });
            if (end)
            {
                Drop(d);
                Try(d.onComplete);
            }
        }
    }

    static void Try(Action action)
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
}
