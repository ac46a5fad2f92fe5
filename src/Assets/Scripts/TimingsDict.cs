using System.Collections.Generic;

/// <summary>
/// The timings of CallTimer by name, in the order they were first asked for; each is made on first use.
/// </summary>
class TimingsDict {
    readonly Dictionary<string, Timings> ByName = new();
    readonly List<Timings> InOrder = new();

    public IEnumerable<Timings> Values => InOrder;

    public void Reset() {
        foreach (var timings in InOrder) {
            timings.Reset();
        }
    }

    public Timings Get(string name) {
        Timings timings;
        if (!ByName.TryGetValue(name, out timings)) {
            timings = new Timings(name);
            ByName.Add(name, timings);
            InOrder.Add(timings);
        }
        return timings;
    }
}
