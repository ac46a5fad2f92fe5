/*
 * Shows the cars of one tier that are available in the store, with their stats and cash and gold
 * prices, and loads a 3D preview of the selected car into the hub scene. SetTier filters the
 * tier's cars, fills the scroll list and selects the first one; later CarSelected events from the
 * global router select other cars. Each selection refreshes the stat widgets and button states,
 * then queues an async loader in a most-recently-used list capped at five. SubscreenUpdate starts
 * loading the newest loader once the hub camera has stopped tweening. Purchases go through a
 * confirmation popup whose callback deducts currency, adds the car to the save and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCarTierSubscreen : ShopSubscreenBase
{
    [SerializeField] CarSelectScrollRect m_scroll_rect = null;

    [SerializeField] HutchText m_pp_value_text = null;

    /// <summary>
    /// The anchored x of this pip is moved along the grip/drift bar by the car's Grippyness in
    /// SetupElements.
    /// </summary>
    [SerializeField] HutchImage m_grip_dift_pip = null;
    [SerializeField] HutchImage m_acceleration_fill = null;
    [SerializeField] HutchImage m_top_speed_fill = null;
    [SerializeField] HutchImage m_grip_fill = null;
    [SerializeField] HutchImage m_weight_fill = null;
    [SerializeField] HutchImage m_boost_fill = null;

    [SerializeField] HutchText  m_buy_cash_text = null;
    [SerializeField] HutchText  m_buy_gold_text = null;

    [SerializeField] HutchButton m_buy_cash_button = null;
    [SerializeField] HutchButton m_buy_gold_button = null;

    /// <summary>
    /// The width of this rect scales Grippyness (0 to 1) into a horizontal pip offset.
    /// </summary>
    [SerializeField] RectTransform m_grip_driftpip_x_parent_transform = null;

    [SerializeField] RectTransform m_camera_area_top_right = null;
    [SerializeField] RectTransform m_bottom_panel = null;

    int                 m_tier;
    RouterSubscription  m_car_selected_subscription;

    /// <summary>
    /// Recorded in Awake from the pip's authored x, and added back in SetupElements so a Grippyness
    /// of 0 leaves the pip where it was placed.
    /// </summary>
    float           m_grip_drift_pip_x_offset = 0.0f;
    CarData         m_current_car_data = null;

    /// <summary>
    /// Ordered oldest first, so the last entry always belongs to the most recently selected car.
    /// </summary>
    List<CarControllerAsyncLoader>          m_loaders;
    /// <summary>
    /// True only between transition in and transition out; IsApplyingTouchExtents reports it.
    /// </summary>
    bool m_transitioned_in = false;

    /// <summary>
    /// With five loaders held, selecting a sixth new model stops and removes the loader at index 0
    /// before adding the new one.
    /// </summary>
    const int c_max_loaders = 5;

    /// <summary>
    /// Created in Awake only when the hub exists; while it is null, Apply and Remove are skipped.
    /// </summary>
    ScreenTouchExtents m_touch_extents = null;

    // public overrides
    public override void SubscreenOnWillTransitionIn()
    {
        base.SubscreenOnWillTransitionIn();

        // force rebuilding of layout elements to update cash and gold button positions
        LayoutRebuilder.ForceRebuildLayoutImmediate ( m_bottom_panel );

        // The null check stops a second subscription if the subscreen transitions in twice without
        // a transition out; the subscription is disposed on transition out and on destroy.
        if ( m_car_selected_subscription == null )
        {
            m_car_selected_subscription = EventRouter.Global.Subscribe ( OnCarSelected, (System.Enum)GameUIEventCode.CarSelected );
        }

        if ( Hub.Exists )
        {
            Hub.Get.SetCarShopPreviewActive(true);
        }

        if ( m_touch_extents != null )
        {
            m_touch_extents.Apply ();
        }

        m_transitioned_in = true;
    }

    public override void SubscreenOnWillTransitionOut()
    {
        base.SubscreenOnWillTransitionOut();
        
        ClearSubscriptions();

        if(Hub.Exists)
        {
            Hub.Get.SetCarShopPreviewActive(false);
        }

        // Every loader is stopped and destroyed, and the list is emptied so the next visit builds
        // new loaders. UnloadUnusedAssets then releases loaded car assets that nothing references
        // any more.
        foreach(CarControllerAsyncLoader loader in m_loaders)
        {
            loader.StopLoadingAndDestroy(this);
        }
        m_loaders.Clear();
        Resources.UnloadUnusedAssets();

        if (m_touch_extents != null)
        {
            m_touch_extents.Remove ();
        }

        m_transitioned_in = false;
    }

    public override void SubscreenUpdate()
    {
        base.SubscreenUpdate();
        
        // Runs every frame, so a queued loader starts as soon as the camera tween ends.
        StartWaitingCarAsyncLoad();
    }

    public override bool IsApplyingTouchExtents ()
    {
        return ( m_transitioned_in );
    }

    // private
    void Awake()
    {
        // The pip's starting x must be read before SetupElements first moves it, and m_loaders
        // must exist before any selection or transition uses it.
        m_grip_drift_pip_x_offset = m_grip_dift_pip.rectTransform.anchoredPosition.x;
        m_loaders = new List<CarControllerAsyncLoader>();

        // The gold button stays hidden, although SetupElements still sets whether it can be
        // clicked.
        m_buy_gold_button.gameObject.SetActive(false);

        if (Hub.Exists && m_touch_extents == null) 
        {
            m_touch_extents = new ScreenTouchExtents ( Hub.Get.HubCamera, m_camera_area_top_right, m_camera_area_top_right );
        }
    }

    void OnDestroy()
    {
        ClearSubscriptions();
    }

    // public 
    public void SetTier(int tier)
    {
        m_tier = tier;

        List<CarData>   all_cars = CarDatabase.GetAllByTier(m_tier);
        int             car_count = all_cars.Count;
        List<CarData>   cars_at_tier = new List<CarData>();

        for(int i = 0; i < car_count; ++i)
        {
            if(all_cars[i].AvailableInStore)
            {
                cars_at_tier.Add(all_cars[i]);
            }
        }

        // The scroll list gets the filtered list even when it is empty; in that case nothing is
        // selected and the previous car data and loaders stay as they were.
        m_scroll_rect.Init(cars_at_tier);

        if(cars_at_tier.Count > 0)
        {
            SelectCar(cars_at_tier[0]);
        }
    }

    public void OnCarPurchaseCash()
    {
        // Only opens the confirmation popup; money is taken in OnCarPurchaseCashConfirm, which the
        // popup calls back.
        PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data( OnCarPurchaseCashConfirm );
        EventRouter.Global.RouteEvent((System.Enum)WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, data );       
    }

    public void OnCarPurchaseGold()
    {
        PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data( OnCarPurchaseGoldConfirm );
        EventRouter.Global.RouteEvent((System.Enum)WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, data );
    }

    /// <summary>
    /// Only CarData payloads change the selection. A CarSaveData payload is logged and ignored, and
    /// any other payload is logged as an error.
    /// </summary>
    void OnCarSelected( System.Enum event_enum, object payload )
    {
        // IGNORE
        if(payload is Save.CarSaveData)
        {
            Debug.Log("CarInventoryPopupCarSubscreen:OnCarSelected does not currently support a Save.CarSaveData payload.");
            return;
        }

        CarData selected_car_data = payload as CarData;
        if( selected_car_data == null )
        {
            Debug.LogError("CarInventoryPopupCarSubscreen:OnCarSelected expected to receive a Save.CarSaveData or CarData!");
        }
        else
        {
            SelectCar( selected_car_data );
        }
    }

    void SelectCar( CarData car_data )
    {
        // The data must be stored first, because SetupElements and RegisterCarAsyncLoad both read
        // m_current_car_data.
        m_current_car_data = car_data;
        SetupElements();
        RegisterCarAsyncLoad();
    }

    void ClearSubscriptions()
    {
        if ( m_car_selected_subscription != null ) { m_car_selected_subscription.Dispose(); m_car_selected_subscription = null; }
    }

    void SetupElements()
    {
        m_pp_value_text.text = m_current_car_data.BasePP.ToString();
        // Example: a bar 200 wide, Grippyness 0.25 and an offset of 10 give x = 200 * 0.25 + 10 =
        // 60. The y value is kept.
        m_grip_dift_pip.rectTransform.anchoredPosition = new Vector2 ( m_grip_driftpip_x_parent_transform.rect.width * m_current_car_data.Grippyness + m_grip_drift_pip_x_offset, m_grip_dift_pip.rectTransform.anchoredPosition.y );
        // The stat values are used directly as fill fractions of the bar images.
        m_acceleration_fill.fillAmount = m_current_car_data.Acceleration;
        m_top_speed_fill.fillAmount = m_current_car_data.TopSpeed;
        m_grip_fill.fillAmount = m_current_car_data.Grip;
        m_weight_fill.fillAmount = m_current_car_data.Weight;
        m_boost_fill.fillAmount = m_current_car_data.Boost;

        // do not show a number for cars won as rewards
        if ( m_current_car_data.Cost == 0 ) {
            m_buy_cash_text.text = "WIN THIS CAR!";
        } else {
            // Puts the car's cash Cost into the "$" placeholder.
            m_buy_cash_text.text = "${0}".Args ( m_current_car_data.Cost );
        }

        if ( m_current_car_data.Cost == 0 ) {
            m_buy_gold_text.text = "WIN THIS CAR!";
        } else {
            m_buy_gold_text.text = "G{0}".Args ( m_current_car_data.GoldCost );
        }

        // A button can be clicked only when the car has a nonzero price in that currency that the
        // player's balance covers.
        m_buy_cash_button.interactable = CanBuyCarCash(m_current_car_data);
        m_buy_gold_button.interactable = CanBuyCarGold(m_current_car_data);
    }

    bool CanBuyCarCash(CarData car_data)
    {
        // A zero cost marks a car won as a reward, so it can never be bought. Otherwise, with Cost
        // 5000, a balance of 5000 allows the purchase and 4999 does not.
        if ( car_data.Cost == 0 ) { return false; }

        return car_data.Cost <= HutchSaveManager<Save>.Current.Cash;
    }

    bool CanBuyCarGold(CarData car_data)
    {
        if ( car_data.GoldCost == 0 ) { return false; }

        return car_data.GoldCost <= HutchSaveManager<Save>.Current.Gold;
    }
        
    void OnCarPurchaseCashConfirm()
    {
        // Guards against a confirmation that arrives before any car has been selected.
        if( m_current_car_data != null )
        {
            // Affordability is checked again on confirm, so cash is deducted only if the balance
            // still covers the price at that moment.
            if( CanBuyCarCash(m_current_car_data) )
            {
                // The currency is deducted before AddCar runs. Car_Added is routed only when
                // AddCar returns save data.
                HutchSaveManager<Save>.Current.Cash -= m_current_car_data.Cost;

                Save.CarSaveData new_car_save_data = HutchSaveManager<Save>.Current.AddCar(m_current_car_data);

                if ( new_car_save_data != null ) 
                {
                    EventRouter.Global.RouteEvent ( GameEventCode.Car_Added, new_car_save_data );
                }

                // Redrawing checks the button states again against the reduced balance.
                SetupElements();
            }
        }
    }

    void OnCarPurchaseGoldConfirm()
    {
        if( m_current_car_data != null )
        {
            if( CanBuyCarGold(m_current_car_data) )
            {
                // Same flow as the cash confirmation, using GoldCost and the Gold balance.
                HutchSaveManager<Save>.Current.Gold -= m_current_car_data.GoldCost;

                Save.CarSaveData new_car_save_data = HutchSaveManager<Save>.Current.AddCar(m_current_car_data);
                if ( new_car_save_data != null ) 
                {
                    EventRouter.Global.RouteEvent ( GameEventCode.Car_Added, new_car_save_data );
                }

                SetupElements();
            }
        }
    }

    void RegisterCarAsyncLoad()
    {
        // Without the hub there is no scene to show a preview in, so no loader is queued.
        if(Hub.Exists)
        {
            // Matches on model name. An existing loader is moved to the end, so going back to a
            // car reuses its loader instead of making a new one; for example [A, B, C] with A
            // selected becomes [B, C, A].
            int index = m_loaders.FindIndex(delegate(CarControllerAsyncLoader loader){
                return loader.ModelName() == m_current_car_data.ModelName;
            });

            if ( index != -1 )
            {
                CarControllerAsyncLoader loader = m_loaders[index];
                m_loaders.RemoveAt(index);
                m_loaders.Add(loader);
            }
            else
            {
                // destroy the first 
                if(m_loaders.Count == c_max_loaders)
                {
                    CarControllerAsyncLoader loader = m_loaders[0];
                    loader.StopLoadingAndDestroy(this);
                    m_loaders.RemoveAt(0);
                }

                // The new loader targets the car's first variant, parented under the hub's car
                // node at the shop preview position with no rotation. Loading does not start here;
                // StartWaitingCarAsyncLoad starts it.
                m_loaders.Add( new CarControllerAsyncLoader(this, CarController.ePlayerType.Frontend, m_current_car_data.Variants[0], ShaderLods.Lod, 0, 0, null, null, null, 0, 0, new CarData.CarStartData(),
                    new CarController.CarTransformSettings(Hub.Get.CarNode, Hub.Get.CarShopPreviewPosition, Quaternion.identity), null) );
            }
        }
    }
    void StartWaitingCarAsyncLoad()
    {
        // WORKAROUND: only start loading the variant if the camera is not tweening
        // setting up the car in the middle of the tween currently spazzes, and ruins the car's transform
        if(Hub.Exists && Hub.Get.IsCarCameraTweening == false && m_loaders.Count > 0)
        {
            CarControllerAsyncLoader loader = m_loaders.Last();
            // Loading starts only for a loader that is neither loading nor loaded, so the
            // per-frame call starts it once.
            if(loader != null && loader.IsLoading() == false && loader.IsLoaded() == false)
            {
                StartCoroutine(loader.LoadCarController());
                // Older loaders are stopped and destroyed but stay in the list, so they still
                // count toward the cap of five.
                if(m_loaders.Count > 1)
                {
                    for(int i=0; i<m_loaders.Count-1; ++i)
                    {
                        m_loaders[i].StopLoadingAndDestroy(this);
                    }
                }
            }
        }
    }
}
