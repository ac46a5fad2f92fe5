/*
 * Ladder race card that greys out its gradient and chosen graphics when the race is locked or
 * completed, and sets status and prize text to match. Awake records the colours set in the editor
 * so RefreshElements can restore them once the race is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderRaceEventElement : RaceEventElement 
{
	[SerializeField] private HutchImage m_gradient;
	[SerializeField] private Color m_gradientLockedColour;

	[SerializeField] private Graphic[] m_graphicsToGrey;

	private Color m_gradientColour;
	/// <summary>
	/// Kept in the same order as m_graphicsToGrey; a null entry leaves its slot at the default
	/// colour.
	/// </summary>
	private Color[] m_graphicsToGreyColours;

	/// <summary>
	/// Keys are converted to strings once and localised on each refresh.
	/// </summary>
	private string m_raceActiveLocalisationKey = LocalisationKeys.RACE_ACTIVE.ToString();
	private string m_raceLockedLocalisationKey = LocalisationKeys.RACE_LOCKED.ToString();
	private string m_raceCompletedLocalisationKey = LocalisationKeys.RACE_COMPLETED.ToString();

	private string m_prizesTitleLocalisationKey = LocalisationKeys.PRIZES_TITLE.ToString();
	private string m_prizesClaimedLocalisationKey = LocalisationKeys.PRIZES_CLAIMED.ToString();

	[SerializeField] private HutchText m_bottomLineLabel;
	[SerializeField] private HutchText m_prizeLabel;

	protected override void Awake()
	{
		base.Awake();

		if(m_gradient != null)
		{
			m_gradientColour = m_gradient.color;
		}

		int graphicsToGreyCount = m_graphicsToGrey.Length;
		m_graphicsToGreyColours = new Color[graphicsToGreyCount];

		for(int i = 0; i < graphicsToGreyCount; ++i)
		{
			if(m_graphicsToGrey[i] != null)
			{
				m_graphicsToGreyColours[i] = m_graphicsToGrey[i].color;
			}
		}
	}

	protected override void RefreshElements()
	{
		base.RefreshElements();

        if (m_difficultyImageRoot != null)
        {
            // Difficulty is hidden once the race is completed.
            m_difficultyImageRoot.SetActive(!m_isCompleted);
        }

		if(m_gradient != null)
		{
			// Locked and completed races use kLockedColour but keep the gradient's original alpha,
			// and a locked race hides the gradient altogether.
			Color gradientColour = !m_isLocked && !m_isCompleted ? m_gradientColour : kLockedColour;
			gradientColour.a = m_gradientColour.a;
			m_gradient.color = gradientColour;
			m_gradient.enabled = !m_isLocked;
		}

		int graphicsToGreyCount = m_graphicsToGrey.Length;
		for(int i = 0; i < graphicsToGreyCount; ++i)
		{
			if(m_graphicsToGrey[i] != null)
			{
				m_graphicsToGrey[i].color = !m_isLocked && !m_isCompleted ? m_graphicsToGreyColours[i] : kLockedColour;
			}
		}

		if(m_bottomLineLabel != null)
		{
			// Completed takes precedence over locked, so a race that is both reads as completed.
			if(m_isCompleted)
			{
				m_bottomLineLabel.text = HutchCore.Localise(m_raceCompletedLocalisationKey);
			}
			else if(m_isLocked)
			{
				m_bottomLineLabel.text = HutchCore.Localise(m_raceLockedLocalisationKey);
			}
			else
			{
				m_bottomLineLabel.text = HutchCore.Localise(m_raceActiveLocalisationKey);
			}
		}

		if(m_prizeLabel != null)
		{
			if(m_isCompleted)
			{
				m_prizeLabel.text = HutchCore.Localise(m_prizesClaimedLocalisationKey);
			}
			else
			{
				m_prizeLabel.text = HutchCore.Localise(m_prizesTitleLocalisationKey);
			}
		}
	}
}
