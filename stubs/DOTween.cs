// Stand-in for DOTween (DG.Tweening): a small working replacement with the calls this game makes.
// Tweens interpolate for real and advance every frame through a behaviour on an object kept by
// DontDestroyOnLoad, so they outlive a scene load as DOTween's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

/// <summary>
/// A running interpolation: step is handed the progress from 0 to 1 every frame.
/// </summary>
public class Tween
{
    internal float duration, elapsed;
    internal Action<float> step;
    internal Action onUpdate;

    public Tween OnUpdate(Action callback)
    {
        onUpdate = callback;
        return this;
    }
}

public static class DOTween
{
    static readonly List<Tween> tweens = new List<Tween>();
    static TweenRunner runner;

    public static Tween To(Func<int> getter, Action<int> setter, int endValue, float duration)
    {
        int start = getter();
        return Add(duration, progress => setter((int)Math.Round(start + (endValue - start) * progress)));
    }

    internal static Tween Add(float duration, Action<float> step)
    {
        if (!runner)
        {
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }
        var tween = new Tween { duration = duration, step = step };
        tweens.Add(tween);
        return tween;
    }

    internal static void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            float progress = tween.duration > 0 ? Math.Min(1, tween.elapsed / tween.duration) : 1;
            tween.step(progress);
            tween.onUpdate?.Invoke();
            if (progress >= 1) tweens.Remove(tween);
        }
    }
}

public class TweenRunner : MonoBehaviour
{
    void Update() => DOTween.Update();
}

public static class DOVirtual
{
    public static Tween DelayedCall(float delay, Action callback)
    {
        return DOTween.Add(delay, progress => { if (progress >= 1) callback(); });
    }
}

public static class ShortcutExtensions
{
    public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
    {
        Vector3 start = target.eulerAngles;
        return DOTween.Add(duration, progress => target.eulerAngles = start + (endValue - start) * progress);
    }
}
