/*
 * Times calls and code blocks by handing names and delegates to CallTimer, and keeps each measured
 * interval as a start and end tick pair. CallTimer<TResult> passes a function and its arguments to
 * CallTimer.Return. CallTimerInvoke and ScopedTimer start or push a named timer in their
 * constructors and stop or pop it in Dispose, so they are used in using blocks. Timings keeps
 * intervals per name and builds a tree of child timings on demand.
 */
using System;
using System.Collections.Generic;

public static class CallTimer<TResult> {
    public static TResult Call(Func<TResult> func) => CallTimer.Return(func);
    public static TResult Call<T1>(Func<T1, TResult> func, T1 arg1) => CallTimer.Return(func, arg1);
    public static TResult Call<T1, T2>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2) => CallTimer.Return(func, arg1, arg2);
    public static TResult Call<T1, T2, T3>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3) => CallTimer.Return(func, arg1, arg2, arg3);
    public static TResult Call<T1, T2, T3, T4>(Func<T1, T2, T3, T4, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4) => CallTimer.Return(func, arg1, arg2, arg3, arg4);
    /// <summary>
    /// The five- and six-argument overloads take CallTimer's own delegate types rather than
    /// System.Func.
    /// </summary>
    public static TResult Call<T1, T2, T3, T4, T5>(CallTimer.Func<T1, T2, T3, T4, T5, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5) => CallTimer.Return(func, arg1, arg2, arg3, arg4, arg5);
    public static TResult Call<T1, T2, T3, T4, T5, T6>(CallTimer.Func<T1, T2, T3, T4, T5, T6, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6) => CallTimer.Return(func, arg1, arg2, arg3, arg4, arg5, arg6);
}

public class CallTimerInvoke : IDisposable {
    string Name;
    public CallTimerInvoke(Topic topic, string name, bool quiet = false) {
        Name = name;
        CallTimer.Start(topic, name, quiet);
    }
    /// <summary>
    /// Stops by the name kept from construction, so start and stop always use the same name.
    /// </summary>
    public void Dispose() => CallTimer.Stop(Name);
}

public class ScopedTimer : IDisposable {
    string Name;

    public ScopedTimer(bool showFileLine = false) {
        Start(CallingMethod(showFileLine));
    }

    public ScopedTimer(Delegate del) {
        Start(CallTimer.MethodName(del));
    }

    public ScopedTimer(string name) {
        Start(name);
    }

    void Start(string name) {
        Name = name;
        CallTimer.Push(Name);
    }

    public void Dispose() => CallTimer.Pop(Name);

    /// <summary>
    /// Skipping depth + 1 frames passes over this method and the constructor, so with depth 1 it
    /// names the code that created the ScopedTimer.
    /// </summary>
    static string CallingMethod(bool showFileLine = false, int depth = 1) {
        var stackTrace = new System.Diagnostics.StackFrame(depth + 1, showFileLine);
        var method = stackTrace.GetMethod();
        if (showFileLine) {
            var fileName = stackTrace.GetFileName();
            // With no file information, falls back to the type-qualified method name.
            if (fileName != null) {
                fileName = System.IO.Path.GetFileName(fileName);
                var lineNumber = stackTrace.GetFileLineNumber();
                return string.Format("{0}:{1}:{2}()", fileName, lineNumber, method.Name);
            }
        }
        return string.Format("{0}.{1}()", method.DeclaringType.FullName, method.Name);
    }
}

struct Timing {
    public long Start;
    public long End;
    public Timing(long start, long end) {
        Start = start;
        End = end;
    }
    /// <summary>
    /// Converts to a duration in ticks, for example start 100 and end 350 give 250.
    /// </summary>
    public static implicit operator long(Timing timing) => timing.End - timing.Start;
}

class Timings {
    public string Name;
    public List<Timing> Times;
    public TimingsDict Children;
    long StartTicks;

    public Timings(string name) {
        Name = name;
        Times = new();
    }

    public void Start() {
        StartTicks = CallTimer.ElapsedTicks;
    }

    public void Stop() {
        // Pairs the current reading with the value saved by the last Start.
        Times.Add(new(StartTicks, CallTimer.ElapsedTicks));
    }

    public void Reset() {
        Times.Clear();
        if (Children != null) {
            Children.Reset();
        }
    }

    /// <summary>
    /// Children is created on first use, so timings without children keep it null.
    /// </summary>
    public Timings GetChild(string name) {
        if (Children == null) {
            Children = new();
        }
        return Children.Get(name);
    }
}
