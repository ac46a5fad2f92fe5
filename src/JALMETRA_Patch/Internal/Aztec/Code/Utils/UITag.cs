using UnityEngine;

/// <summary>
/// The tag of a UI element that the FTUE looks for: it answers WelnoDexEventCode.FindUITag for its tag by handing
/// its rect to the searcher.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UITag : EventSubscriber
{
    [SerializeField]
    UITagNamesClass m_tagName = new UITagNamesClass(UITagNames.None);
    [SerializeField]
    string m_customTag;

    protected override void Subscribe()
    {
        base.Subscribe();
        SubscribeTo(WelnoDexEventCode.FindUITag, OnFindUITag);
    }

    void OnFindUITag(System.Enum eventType, object parameter)
    {
        object[] search = (object[])parameter;
        string tag = m_tagName.Value == UITagNames.Custom ? m_customTag : m_tagName.Value.ToString();
        if ((string)search[0] == tag)
        {
            ((ITagSearcher)search[1]).OnFoundTarget(GetComponent<RectTransform>(), tag);
        }
    }
}
