/*
 * Extension methods that create UI children under a Transform and query its hierarchy: accumulated
 * scale, a slash-separated path from the root, and a depth-first walk pairing each descendant with
 * its relative path. The RectTransform AddChild overloads in the UI extensions forward here.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static RectTransform AddUiChild(this Transform transform, string name)
    {
        return AddUiChild(transform, name, Vector2.zero);
    }

    public static RectTransform AddUiChild(this Transform transform, string name, Vector2 offset)
    {
        var go = new GameObject(name) {layer = LayerMask.NameToLayer("UI")};
        var rt = go.AddComponent<RectTransform>();
        // Passing false keeps the new child's local position, rotation and scale as created
        // instead of adjusting them to preserve its world pose.
        rt.SetParent(transform, false);

        // Anchors stretch over the whole parent and both corners shift by the same offset, so
        // offset (10, 0) gives a child the parent's size moved 10 units right.
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = offset;
        rt.offsetMax = offset;

        return rt;
    }

    public static RectTransform AddUiChild(this Transform transform, string name, Vector2 size, Vector2 position)
    {
        return AddUiChild(transform, name, size, position, Vector2.zero);
    }

    public static RectTransform AddUiChild(this Transform transform, string name, Vector2 size, Vector2 position,
        Vector2 offset)
    {
        var go = new GameObject(name) {layer = LayerMask.NameToLayer("UI")};
        var rt = go.AddComponent<RectTransform>();
        rt.SetParent(transform, false);

        // Anchors and pivot share one normalized point, so (1, 1) pins the child's top-right
        // corner to the parent's top-right; with equal anchors sizeDelta is the full size, and
        // offset moves the child from there.
        rt.anchorMin = position;
        rt.anchorMax = position;
        rt.pivot = position;
        rt.sizeDelta = size;
        rt.anchoredPosition = offset;

        return rt;
    }

    public static List<Transform> GetChildren(this Transform transform)
    {
        var children = new List<Transform>();
        foreach (Transform child in transform)
            children.Add(child);
        return children;
    }

    public static Vector3 ScaleFrom(this Transform current, Transform ancestor)
    {
        // scale by parents' scales
        var overallScale = current.localScale;
        // ancestor must be current itself or one of its parents; its own scale is included, e.g.
        // local 2 under an ancestor of scale 3 gives 6, while current == ancestor gives just
        // current's local scale.
        while (current != ancestor)
        {
            current = current.parent;
            var localScale = current.localScale;
            overallScale = new Vector3(
                overallScale.x * localScale.x,
                overallScale.y * localScale.y,
                overallScale.z * localScale.z);
        }
        return overallScale;
    }

    // converts a transform's root->branch->leaf hierarchy to the form Root/Branch/Leaf
    public static string Path(this Transform transform)
    {
        return Path(transform, 0);
    }
    
    // converts a transform's root->branch->leaf hierarchy to the form Root/Branch/Leaf, skipping any to ignore from the root up
    public static string Path(this Transform transform, int skip)
    {
        Debug.Assert(skip >= 0, "oops!");

        var parts = new List<string>();
        transform.Path(parts);
        // Parts run root first, so skip 1 turns Root/Branch/Leaf into Branch/Leaf;
        // List.RemoveRange throws when skip exceeds the depth.
        parts.RemoveRange(0, skip);

        return parts.Join('/');
    }

    private static void Path(this Transform transform, List<string> parts)
    {
        // Recursing before adding puts every ancestor's name ahead of this transform's.
        var parent = transform.parent;
        if (parent != null)
            parent.Path(parts);

        parts.Add(transform.name);
    }

    public static IEnumerable<KeyValuePair<string, Transform>> Walk(this Transform transform, bool longName = false)
    {
        // Keys are paths relative to the start, which gets an empty key unless longName is set,
        // e.g. R with child A holding C yields keys "", A, A/C, or with longName R, R/A, R/A/C.
        var queue = new List<KeyValuePair<string, Transform>>
        {
            new KeyValuePair<string, Transform>(!longName ? string.Empty : transform.name, transform)
        };

        while (queue.Count > 0)
        {
            var parent = queue.TakeFirst();
            yield return parent;

            if (parent.Value == null)
                continue;

            var index = 0;
            foreach (Transform c in parent.Value)
            {
                var path = !string.IsNullOrEmpty(parent.Key) ? parent.Key + "/" + c.name : c.name;
                // Inserting children at the front, in order, makes them come out before the rest
                // of the queue, so the walk is depth-first pre-order.
                queue.Insert(index++, new KeyValuePair<string, Transform>(path, c));
            }
        }
    }
}
