using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Times calls and named scopes with one Stopwatch. Push/Pop nest a timing under the open one (Return times a
/// call that way); Start/Stop open a timing that, when it stops, logs its total and the nested timings under it.
/// </summary>
public static class CallTimer {
    public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
    public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, in T6, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);

    struct Report {
        public Topic Topic;
        public bool Quiet;
    }

    static readonly Stopwatch Timer = Stopwatch.StartNew();
    static readonly TimingsDict Roots = new();
    static readonly List<Timings> Open = new();
    static readonly Dictionary<string, Report> Reports = new();

    public static long ElapsedTicks => Timer.ElapsedTicks;

    public static TResult Return<TResult>(Func<TResult> func) {
        var name = MethodName(func);
        Push(name);
        try {
            return func();
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, TResult>(Func<T1, TResult> func, T1 arg1) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1);
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1, arg2);
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1, arg2, arg3);
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1, arg2, arg3, arg4);
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, T2, T3, T4, T5, TResult>(Func<T1, T2, T3, T4, T5, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1, arg2, arg3, arg4, arg5);
        } finally {
            Pop(name);
        }
    }

    public static TResult Return<T1, T2, T3, T4, T5, T6, TResult>(Func<T1, T2, T3, T4, T5, T6, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6) {
        var name = MethodName(func);
        Push(name);
        try {
            return func(arg1, arg2, arg3, arg4, arg5, arg6);
        } finally {
            Pop(name);
        }
    }

    public static void Start(Topic topic, string name, bool quiet = false) {
        Reports[name] = new Report { Topic = topic, Quiet = quiet };
        var timings = Get(name);
        timings.Reset();
        Begin(timings);
    }

    public static void Stop(string name) {
        var timings = End(name);
        Report report;
        if (!Reports.TryGetValue(name, out report)) {
            return;
        }
        Reports.Remove(name);
        if (timings != null && !report.Quiet) {
            var lines = new List<string>();
            Describe(timings, 0, lines);
            Debug.Log(report.Topic, "{0}", lines.Join('\n'));
        }
    }

    public static void Push(string name) {
        Begin(Get(name));
    }

    public static void Pop(string name) {
        End(name);
    }

    public static string MethodName(Delegate del) {
        return TypeUtils.MethodName(del.Method, true) + "()";
    }

    static Timings Get(string name) {
        return Open.Count > 0 ? Open[Open.Count - 1].GetChild(name) : Roots.Get(name);
    }

    static void Begin(Timings timings) {
        Open.Add(timings);
        timings.Start();
    }

    static Timings End(string name) {
        int index = Open.FindLastIndex(timings => timings.Name == name);
        if (index < 0) {
            Debug.LogError("CallTimer: {0} stopped but wasn't started", name.Quote());
            return null;
        }
        for (int i = Open.Count - 1; i > index; i--) {
            Debug.LogError("CallTimer: {0} stopped before {1} nested in it", name.Quote(), Open[i].Name.Quote());
            Open[i].Stop();
        }
        var ended = Open[index];
        ended.Stop();
        Open.RemoveRange(index, Open.Count - index);
        return ended;
    }

    static void Describe(Timings timings, int depth, List<string> lines) {
        long total = 0;
        foreach (var timing in timings.Times) {
            total += timing;
        }
        var calls = timings.Times.Count == 1 ? string.Empty : " ({0:N0} calls)".Args(timings.Times.Count);
        lines.Add("{0}{1}: {2}{3}".Args(new string(' ', depth * 2), timings.Name, StopwatchExtensions.Time(total), calls));
        if (timings.Children != null) {
            foreach (var child in timings.Children.Values) {
                Describe(child, depth + 1, lines);
            }
        }
    }
}
