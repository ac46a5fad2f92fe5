/*
 * Plays the reveal of one or more opened loot crates one reward at a time, then grants every
 * reward once the last crate is done. Control is shared with the Animator: StartAnimation resets
 * to the closed crate, and a tap sets the open or hide_item trigger. The animator calls OnShow to
 * display an item and OnCLose when a crate's sequence ends. LoadAsset prepares the next item's
 * text and sprite ahead of time in m_text and m_sprite, so OnShow only copies them to the UI
 * before preparing the following one. After the last crate the rewards are saved, and OnClose
 * fires one second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Displayed after a Loot Crate is opened (UI).
/// </summary>
public class LootCrateRewardPanel : MonoBehaviour
{
    [SerializeField] private HutchImage m_rewardImage;
    private Sprite m_sprite;

    [SerializeField] private HutchText m_rewardText;
    private string m_text;

    private Animator m_crateAnimator;

	/// <summary>
	/// Holds one entry per crate; m_crateIdx selects the crate being shown and m_rewardIdx selects
	/// the item within the current category.
	/// </summary>
	private LootCrateReward[] m_rewards;

    private CrateState m_state;
    private int m_rewardIdx;
    private int m_crateIdx;

    private bool m_closed;
    public Action OnClose;

    /// <summary>
    /// Categories are stepped through in declaration order; CLOSED means the current crate has
    /// nothing left to show.
    /// </summary>
    enum CrateState
    {
        SHOWING_CARS,
        SHOWING_AUGMENTS,
        SHOWING_RESOURCES,
        SHOWING_GOLD,
        SHOWING_CASH,
        SHOWING_XP,
        CLOSED
    }

    private void Awake()
    {
        m_crateAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// rewards must hold at least one crate, because StartAnimation leads straight into LoadAsset,
    /// which reads m_rewards[0].
    /// </summary>
    public void Init( LootCrateReward[] rewards )
    {
        m_rewards = rewards;

        m_crateIdx = 0;

        StartAnimation();
    }

    public void StartAnimation()
    {
        //Reset to the show car state so that if the player decides to play this animation again, it will only play out cars.
        m_state = CrateState.SHOWING_CARS;
        m_rewardIdx = 0;

        //Set to closed until the user taps
        m_closed = true;

        // Animation Open
        m_crateAnimator.SetBool( "close", false );
        m_crateAnimator.ResetTrigger( "open" );
        m_crateAnimator.ResetTrigger( "hide_item" );
        // Both triggers are cleared and the closed state is played directly, so a trigger set
        // during the previous crate cannot carry over into this one.
        m_crateAnimator.Play( "crate_closed" );

        // Prepares the first item so it is ready when the animator reaches OnShow.
        LoadAsset();
    }


    /// <summary>
    /// Called by animator and by script when user taps on the item.
    /// </summary>
    public void OnTapButton()
    {
        // Open the crate
        if( m_closed )
        {
            m_closed = false;
            m_crateAnimator.SetTrigger( "open" );
        }
        else
        {
            m_crateAnimator.SetTrigger( "hide_item" );
        }
    }

    /// <summary>
    /// Called by animator when the item is displayed.
    /// </summary>
    public void OnShow()
    {
        m_rewardImage.sprite = m_sprite;
        m_rewardText.text = m_text;
        // Prepares the next item while the current one is visible; when none remain, this sets the
        // close flag instead.
        LoadAsset();
    }

    /// <summary>
    /// Called by animator when the item item is nolonger being displayed.
    /// </summary>
    public void OnCLose()
    {
        m_crateIdx++;
        // Each crate replays the whole sequence, and SetReward runs only after the last one,
        // granting all crates in a single pass.
        if( m_crateIdx < m_rewards.Length )
        {
            StartAnimation();
        }
        else
        {
            StartCoroutine( Close() );
            SetReward();
        }
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds( 1f );
        // OnClose must be assigned by the owner before the sequence ends.
        OnClose();
    }

    /// <summary>
    /// Each call either loads one item and advances m_rewardIdx, or finds the category used up,
    /// resets the index and falls into the next category in the same call, so several empty
    /// categories can be skipped at once. Gold, cash and XP are single values, each shown once if
    /// non-zero. Example: for one car, no augments or resources, gold 50, cash 0 and XP 10,
    /// successive calls yield the car, then gold (skipping augments and resources), then XP
    /// (skipping cash), and a fourth call sets close and CLOSED.
    /// </summary>
    private void LoadAsset()
    {
        if( m_state == CrateState.SHOWING_CARS )
        {
            if( m_rewards[ m_crateIdx ].m_cars.Count > m_rewardIdx )
            {
                LoadCar();
                m_rewardIdx++;
            }
            else
            {
                m_rewardIdx = 0;
                m_state = CrateState.SHOWING_AUGMENTS;
            }
        }

        //This is not an else if statement because when we switch states, we need to push the information
        //we've just displayed to the screen.
        if( m_state == CrateState.SHOWING_AUGMENTS )
        {
            if( m_rewards[ m_crateIdx ].m_augments.Count > m_rewardIdx )
            {
                LoadAugment();
                m_rewardIdx++;
            }
            else
            {
                m_rewardIdx = 0;
                m_state = CrateState.SHOWING_RESOURCES;
            }
        }

        if( m_state == CrateState.SHOWING_RESOURCES )
        {
            if( m_rewards[ m_crateIdx ].m_resources.Count > m_rewardIdx )
            {
                LoadResource();
                m_rewardIdx++;
            }
            else
            {
                m_rewardIdx = 0;
                m_state = CrateState.SHOWING_GOLD;
            }
        }

        if( m_state == CrateState.SHOWING_GOLD )
        {
            if( m_rewardIdx == 0 &&
                       m_rewards[ m_crateIdx ].m_gold != 0 )
            {
                LoadGold();

                m_rewardIdx++;
            }
            else
            {
                m_rewardIdx = 0;
                m_state = CrateState.SHOWING_CASH;
            }
        }

        if( m_state == CrateState.SHOWING_CASH )
        {
            if( m_rewardIdx == 0 &&
                       m_rewards[ m_crateIdx ].m_cash != 0 )
            {
                LoadCash();

                m_rewardIdx++;
            }
            else
            {
                m_rewardIdx = 0;
                m_state = CrateState.SHOWING_XP;
            }
        }

        if( m_state == CrateState.SHOWING_XP )
        {
             if( m_rewardIdx == 0 &&
                 m_rewards[ m_crateIdx ].m_XP != 0 )
             {
                 LoadXP();

                 m_rewardIdx++;
             }
            else
            {
                // In CLOSED no branch matches, so further calls change nothing until
                // StartAnimation resets the state.
                m_crateAnimator.SetBool( "close", true );
                m_state = CrateState.CLOSED;
            }
        }
    }
    

    //==========
    // LOAD CARS
    //==========
    private void LoadCar()
    {
		m_text = m_rewards[m_crateIdx].m_cars[m_rewardIdx].DisplayName;

		StartCoroutine(LoadImage(m_rewards[m_crateIdx].m_cars[m_rewardIdx].ModelName + "_Thumb"));
    }

	//==========
	// LOAD AUGMENTS
	//==========
	private void LoadAugment()
	{
        m_text = m_rewards[m_crateIdx].m_augments[m_rewardIdx].Displayname;

		StartCoroutine(LoadImage(m_rewards[m_crateIdx].m_augments[m_rewardIdx].Imagename));
	}

	//==========
	// LOAD RESOURCES
	//==========
	private void LoadResource()
	{
        m_text = m_rewards[m_crateIdx].m_resources[m_rewardIdx].Displayname;

        StartCoroutine(LoadImage(m_rewards[m_crateIdx].m_resources[m_rewardIdx].Imagename));
	}
    

	//==========
	// LOAD SPECIAL REWARDS GOLD, CASH & XP
	//==========
	private void LoadGold()
	{
		m_text = m_rewards[m_crateIdx].m_gold.ToString();

		StartCoroutine(LoadImage("rebel_racing_gold_1"));
	}

	private void LoadCash()
	{
		m_text = m_rewards[m_crateIdx].m_cash.ToString();

		StartCoroutine(LoadImage("rebel_racing_cash_1"));
	}

	private void LoadXP()
	{
		m_text = m_rewards[m_crateIdx].m_XP.ToString();

		//Switch to XP Asset
		StartCoroutine(LoadImage("rebel_racing_xp"));
	}

	//==========
	//LOAD ASSET HELPER
	//==========
	private IEnumerator<YieldInstruction> LoadImage( string imagePath )
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>( imagePath );
		yield return request;
		// Only the prepared sprite is stored here; it reaches the screen on the next OnShow.
		m_sprite = request.asset as Sprite;
	}

	public void SetReward()
	{
		// Grants every crate's contents. Each car is added and announced with Car_Added only when
		// AddCar returns data. Each augment is added, and each resource adds a quantity of 1.
		// Gold, cash and XP are added as totals per crate.
		for (int i = 0; i < m_rewards.Length; i++)
		{
            //Save car
            for (int j = 0; j < m_rewards[i].m_cars.Count; j++)
            {
                Save.CarSaveData carData = HutchSaveManager<Save>.Current.AddCar(m_rewards[i].m_cars[j]);

                if (carData != null)
                {
                    EventRouter.Global.RouteEvent(GameEventCode.Car_Added, carData);
                }
            }

            

            //Save augments
            for (int j = 0; j < m_rewards[i].m_augments.Count; j++)
            {
                HutchSaveManager<Save>.Current.AddAugment(m_rewards[ i ].m_augments[ j ].CARUPGRADETYPE, m_rewards[ i ].m_augments[ j ].ID );
            }

			//Save resources
			for (int j = 0; j < m_rewards[i].m_resources.Count; j++)
			{
                HutchSaveManager<Save>.Current.AddResource(m_rewards[ i ].m_resources[ j ].CARUPGRADETYPE, m_rewards[ i ].m_resources[ j ].ID, 1);
			}

			//Save gold and cash amounts
			HutchSaveManager<Save>.Current.Gold += m_rewards[i].m_gold;
			HutchSaveManager<Save>.Current.Cash += m_rewards[i].m_cash;

			Game.Get.Levelling.AddXP(m_rewards[i].m_XP);
		}
	}

}
