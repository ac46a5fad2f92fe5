/*
 * Drives one list entry's expanded and selected states and reports changes to its owner through
 * optional callbacks. The owner registers dimension, expand and select callbacks, then assigns
 * Index, which relabels the entry, records its collapsed size and collapses it if it was expanded.
 * Expansion can resize the RectTransform, either at once or through a coroutine that eases between
 * the recorded size and that size plus a configured delta. Selection can toggle a glow graphic.
 * Both states can also drive an animation component found on the same object.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ItemEventCollector))]
public class HutchScrollerItem : UIBehaviour, IItemEventListener, ICloneAndDeprecate
{
  private const string k_defaultKey   = "Normal";
  private const string k_expandKey    = "Expanded";
  private const string k_selectKey    = "Selected";
  
  [SerializeField]
  [HideInInspector]
  protected HutchText m_itemText = null;
  [SerializeField]
  [HideInInspector]
  private string m_itemTextFormat = "Item {0}";
  [SerializeField]
  [HideInInspector]
  private bool m_justAdded = true;
  
  [SerializeField]
  [HideInInspector]
  private bool m_useProceduralExpansion = false;
  [SerializeField]
  [HideInInspector]
  private bool m_useAnimator = false;
  [SerializeField]
  [HideInInspector]
  private float m_expansionDeltaX = 100f;
  [SerializeField]
  [HideInInspector]
  private float m_expansionDeltaY = 0f;
  [SerializeField]
  [HideInInspector]
  private float m_expansionTime = 0.2f;
  [SerializeField]
  [HideInInspector]
  private CurveUtils.CurveType m_expansionCurve = CurveUtils.CurveType.kExpoInOut;
  
  [SerializeField]
  [HideInInspector]
  private bool m_useProceduralSelection = false;
  [SerializeField]
  [HideInInspector]
  protected Graphic m_selectionGlow = null;
  [SerializeField]
  [HideInInspector]
  private bool m_allowDeselection = false;
  
  private RectTransform m_rectTransform = null;
  private bool m_hasRectTransform = false;
  private bool m_ignoreCallback = false;
  private bool m_hasDimensionsCallback = false;
  private bool m_hasExpandCallback = false;
  private bool m_hasSelectCallback = false;
  
  protected bool m_isExpanded = false;
  protected bool m_isSelected = false;
  
  private Vector2 m_sizeDelta = Vector2.zero;
  private bool m_hasAnim = false;
  private bool m_hasText = false;
  private bool m_isSetup  = false;
  private int m_index = 0;
  
  private Action<HutchScrollerItem> m_dimensionsCallback = null;
  private Action<HutchScrollerItem> m_expandCallback = null;
  private Action<int> m_selectCallback = null;
  
  private HutchAnimatedUI m_animManager = null;
  private IEnumerator m_expansionCoroutine = null;
  
  protected float m_currentExpansion = 0f;
  
  public bool UseProceduralExpansion
  {
    get { return m_useProceduralExpansion; }
  }
  
  public bool UseAnimator
  {
    get { return m_useAnimator; }
  }
  
  /// <summary>
  /// Caches the component on first successful lookup; while none is found, each access tries the
  /// lookup again.
  /// </summary>
  public RectTransform RectTransform
  {
    get
    {
      if (!m_hasRectTransform)
      {
        m_rectTransform = gameObject.GetComponent<RectTransform>();
        m_hasRectTransform = (m_rectTransform != null);
      }
      
      return m_rectTransform;
    }
  }
  
  public int Index
  {
    get { return m_index; }
    // The dimension callback is muted while OnIndexChanged runs, because relabelling and
    // collapsing can resize the rect. The old index is still in m_index during that call.
    set
    {
      m_ignoreCallback = true;
      OnIndexChanged(value);
      m_ignoreCallback = false;
      
      m_index = value;
    }
  }
  
  public float ExpansionTime
  {
    get { return m_expansionTime; }
  }
  
  public HutchText ItemText
  {
    get { return m_itemText; }
  }
  
  public string ItemTextFormat
  {
    get { return m_itemTextFormat; }
    set { m_itemTextFormat = value; }
  }
  
  public bool IsSelected
  {
    get { return m_isSelected; }
  }
  
  public bool WasJustAdded
  {
    get { return m_justAdded; }
    set { m_justAdded = value; }
  }
  
  public void ToggleExpanded()
  {
    Expand(!m_isExpanded);
  }
  
  public void ToggleSelected()
  {
    // A selected entry stays selected when deselection is not allowed, so clicking it again does
    // nothing.
    if (m_isSelected && !m_allowDeselection) return;
    
    Select(!m_isSelected);
  }
  
  public void SetDimensionChangedCallback(Action<HutchScrollerItem> callback)
  {
    m_dimensionsCallback = callback;
    m_hasDimensionsCallback = (callback != null);
  }
  
  public void SetExpandCallback(Action<HutchScrollerItem> callback)
  {
    m_expandCallback = callback;
    m_hasExpandCallback = (callback != null);
  }
  
  public void SetSelectCallback(Action<int> callback)
  {
    m_selectCallback = callback;
    m_hasSelectCallback = (callback != null);
  }
  
  protected override void Awake()
  {
    if (!m_isSetup) Setup();
    // Runs after Setup, so the glow is only touched when one was assigned.
    if (m_useProceduralSelection) m_selectionGlow.enabled = m_isSelected;
    
    base.Awake();
  }
  
  protected override void OnRectTransformDimensionsChange()
  {
    if (m_hasDimensionsCallback && !m_ignoreCallback) m_dimensionsCallback(this);
    base.OnRectTransformDimensionsChange();
  }
  
  /// <summary>
  /// Drops all callbacks so that a destroyed entry no longer reaches its owner.
  /// </summary>
  protected override void OnDestroy()
  {
    m_dimensionsCallback = null;
    m_expandCallback = null;
    m_selectCallback = null;
    
    m_hasDimensionsCallback = false;
    m_hasExpandCallback = false;
    m_hasSelectCallback = false;
    
    base.OnDestroy();
  }
  
  protected virtual void OnIndexChanged(int index)
  {
    if (!m_isSetup) Setup();
    
    if (m_hasText)
    {
      // An empty format shows the raw zero-based index, while a format receives a one-based
      // number: with "Item {0}", index 0 shows "Item 1".
      if (string.IsNullOrEmpty(m_itemTextFormat)) m_itemText.text = index.ToString();
      else m_itemText.text = string.Format(m_itemTextFormat, index + 1);
    }
    
    // The collapsed size is recorded only while collapsed, because expansion measures from it;
    // recording an expanded size would add the delta twice.
    if (!m_isExpanded) m_sizeDelta = new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y);
    // A reused entry starts collapsed, and any animation is fast-forwarded so that no
    // expand-to-normal transition plays.
    if (m_isExpanded)
    {
      ToggleExpanded();
      if (m_hasAnim) m_animManager.FastForward(k_defaultKey);
    }
  }
  
  public virtual void Expand(bool isExpanded = true)
  {
    // Repeating the current state is ignored, so callbacks and animation triggers fire only on a
    // real change.
    if (isExpanded == m_isExpanded) return;
    m_isExpanded = isExpanded;
    
    if (isExpanded)
    {
      // The owner is told only when an entry expands, not when it collapses.
      if (m_hasExpandCallback) m_expandCallback(this);
    }
    
    if (m_useProceduralExpansion)
    {
      // Any running resize is stopped first, so that two coroutines do not write sizeDelta at the
      // same time; the new one resumes from the current m_currentExpansion.
      if (m_expansionCoroutine != null)
      {
        StopCoroutine(m_expansionCoroutine);
        m_expansionCoroutine = null;
      }
      
      if (m_isExpanded)
      {
        // A zero or negative time snaps the size, which also keeps ExpansionCoroutine from
        // dividing by it.
        if (m_expansionTime <= 0f)
        {
          RectTransform.sizeDelta = new Vector2(m_sizeDelta.x + m_expansionDeltaX, m_sizeDelta.y + m_expansionDeltaY);
        }
        else
        {
          m_expansionCoroutine = ExpansionCoroutine(1f);
        }
      }
      else
      {
        if (m_expansionTime <= 0f)
        {
          RectTransform.sizeDelta = new Vector2(m_sizeDelta.x, m_sizeDelta.y);
        }
        else
        {
          m_expansionCoroutine = ExpansionCoroutine(0f);
        }
      }
      
      if (m_expansionCoroutine != null) StartCoroutine(m_expansionCoroutine);
    }
    
    if (m_useAnimator && m_hasAnim)
    {
      m_animManager.SetTrigger(!m_isExpanded ? k_defaultKey : k_expandKey);
    }
  }
  
  public virtual void Select(bool isSelected = true, bool fromScrollRect = false)
  {
    if (isSelected != m_isSelected)
    {
      m_isSelected = isSelected;
      
      // Changes that come from the scroll rect are applied without echoing back to the select
      // callback.
      if (m_hasSelectCallback && !fromScrollRect) m_selectCallback(m_index);
      if (m_useProceduralSelection) m_selectionGlow.enabled = m_isSelected;
    }
    // The animator is updated even when the state is unchanged. Scroll-rect updates jump straight
    // to the end state, while user changes play the transition.
    if (m_useAnimator && m_hasAnim)
    {
      if (fromScrollRect) m_animManager.FastForward(!m_isSelected ? k_defaultKey: k_selectKey);
      else m_animManager.SetTrigger(!m_isSelected ? k_defaultKey: k_selectKey);
    }
  }
  
  public virtual void Setup()
  {
    m_isSetup = true;
    
    m_animManager = GetComponent<HutchAnimatedUI>();
    m_hasAnim = (m_animManager != null);
    
    m_hasText = (m_itemText != null);
    
    // Falls back to no procedural selection when no glow is assigned, so Awake and Select never
    // enable a missing graphic.
    if (m_useProceduralSelection && m_selectionGlow == null)
    {
      m_useProceduralSelection = false;
    }
  }
  
#region Coroutine
  /// <summary>
  /// Steps m_currentExpansion toward 0 or 1 in unscaled time, eased by the configured curve. For
  /// example, with a time of 0.2 and frames of 0.02, each frame moves 0.1, so the resize takes
  /// about ten frames.
  /// </summary>
  protected virtual IEnumerator ExpansionCoroutine(float targetExpansion)
  {
    float direction = Mathf.Sign(targetExpansion - m_currentExpansion);
    bool isDone = false;
    const int kMaxEvaluations = 10000;
    int count = 0;
    
    if (direction != 0f)
    {
      // The evaluation cap bounds the loop even if the end is never reached.
      while (!isDone && (count < kMaxEvaluations))
      {
        count++;
        m_currentExpansion += direction * Time.unscaledDeltaTime / m_expansionTime;
        
        if (m_currentExpansion <= 0f)
        {
          m_currentExpansion = 0f;
          isDone = true;
        }
        else if (m_currentExpansion >= 1f)
        {
          m_currentExpansion = 1f;
          isDone = true;
        }
        
        float fac = CurveUtils.ApplyCurve(m_expansionCurve, m_currentExpansion);
        Vector2 delta = new Vector2(m_expansionDeltaX, m_expansionDeltaY);
        // The eased factor interpolates between the collapsed and expanded sizes. With a base of
        // (300,50), a delta of (100,0) and a factor of 0.5, the result is (350,50).
        RectTransform.sizeDelta = Vector2.Lerp(m_sizeDelta, m_sizeDelta + delta, fac);
        
        // The frame that clamps to 0 or 1 applies its final size and leaves without waiting again.
        if (!isDone) yield return null;
      }
    }
    
    yield return null;
  }
#endregion
}
