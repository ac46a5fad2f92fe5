/*
 * Shows a RaceEventEntryCriteria as up to three condition rows joined by two operator labels, in
 * the order A, operator AB, B, operator BC, C. Refresh is the only entry point, and it handles
 * each slot on its own. A view left unassigned in the Inspector is skipped and the others still
 * update. A condition row is shown and refreshed only when its condition reports IsValid, and an
 * operator label is shown only when its operator is not None; otherwise the view is deactivated.
 * Nothing here checks whether a condition is met, so a fulfilled criteria list stays on screen.
 */
using UnityEngine;

//===========================================
// A Non Up-sell entry criteria element.
// This version is specifically for races and tournaments etc.
// This element handles it's own fresh() and is told to do so via the RaceEventEntryCriteria specified
// Does not hide itself under any circumstance (Keeps diplay the entry criteria even if it's all been met)
//===========================================
public class NonUpsellEntryCriteriaElement : MonoBehaviour
{
    [SerializeField] private EntryCriteriaConditionItem m_conditionA;
    [SerializeField] private HutchText m_operatorAB;
    [SerializeField] private EntryCriteriaConditionItem m_conditionB;
    [SerializeField] private HutchText m_operatorBC;
    [SerializeField] private EntryCriteriaConditionItem m_conditionC;

    /// <summary>
    /// Views are set only here, so this must be called again whenever the criteria change. A view
    /// deactivated earlier becomes active again once its slot is valid. entryCriteria itself must
    /// not be null, as its fields are read without a check.
    /// </summary>
    public void Refresh( RaceEventEntryCriteria entryCriteria )
    {
        if( m_conditionA != null )
        {
            if( entryCriteria.m_conditionA.IsValid() )
            {
                m_conditionA.gameObject.SetActive( true );
                m_conditionA.Refresh( entryCriteria.m_conditionA );
            }
            else
            {
                m_conditionA.gameObject.SetActive( false );
            }
        }

        if( m_operatorAB != null )
        {
            if( entryCriteria.m_operatorAB != RaceEventEntryCriteria.EntryCriteriaOperator.None )
            {
                m_operatorAB.gameObject.SetActive( true );
                // The label shows the enum member name as text, so renaming an
                // EntryCriteriaOperator value changes what players see.
                m_operatorAB.text = entryCriteria.m_operatorAB.ToString();
            }
            else
            {
                m_operatorAB.gameObject.SetActive( false );
            }
        }

        if( m_conditionB != null )
        {
            if( entryCriteria.m_conditionB.IsValid() )
            {
                m_conditionB.gameObject.SetActive( true );
                m_conditionB.Refresh( entryCriteria.m_conditionB );
            }
            else
            {
                m_conditionB.gameObject.SetActive( false );
            }
        }

        if( m_operatorBC != null )
        {
            if( entryCriteria.m_operatorBC != RaceEventEntryCriteria.EntryCriteriaOperator.None )
            {
                m_operatorBC.gameObject.SetActive( true );
                m_operatorBC.text = entryCriteria.m_operatorBC.ToString();
            }
            else
            {
                m_operatorBC.gameObject.SetActive( false );
            }
        }

        if( m_conditionC != null )
        {
            if( entryCriteria.m_conditionC.IsValid() )
            {
                m_conditionC.gameObject.SetActive( true );
                m_conditionC.Refresh( entryCriteria.m_conditionC );
            }
            else
            {
                m_conditionC.gameObject.SetActive( false );
            }
        }
    }
}
