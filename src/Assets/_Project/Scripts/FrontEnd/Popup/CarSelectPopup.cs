/*
 * Lets the player pick a car from a tier range, listing either the saved cars or every database
 * car. The Data object filters once, at construction, and fills exactly one of its two lists
 * depending on the source. RefreshContent hands that list to the scroll rect and sets the count
 * label. When a CarSelected event arrives, a saved car becomes the current car and the popup
 * closes.
 */
using UnityEngine; 

using System;
using System.Collections.Generic;
using System.Collections;

public class CarSelectPopup : ZalnoviaPopupBase<CarSelectPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public enum Source
        {
            SaveGame,
            CarDatabase
        }

        private Source m_source; 
        private int m_minTier;
        private int m_maxTier;
        /// <summary>
        /// Filled only for Source.SaveGame and null otherwise. RefreshContent relies on this to
        /// tell the two sources apart.
        /// </summary>
        private List<Save.CarSaveData> m_savedCarList;
        /// <summary>
        /// Filled only for Source.CarDatabase.
        /// </summary>
        private List<CarData> m_carDataList;

        public Source CarSource
        {
            get { return m_source; }
        }

        public int MinTier
        {
            get { return m_minTier; }
        }

        public int MaxTier
        {
            // Clamped to the tier count for display. With the default int.MaxValue and a
            // TierDatabase.Count of 5, this returns 5. The constructor's filters use the unclamped
            // field.
            get { return Mathf.Min(TierDatabase.Count, m_maxTier); }
        }

        public List<Save.CarSaveData> SavedCarList
        {
            get { return m_savedCarList; }
        }

        public List<CarData> CarDataList
        {
            get { return m_carDataList; }
        }

        /// <summary>
        /// Both tier bounds are inclusive: minTier 2 and maxTier 3 keep tier 2 and tier 3 cars and
        /// drop the rest.
        /// </summary>
        public Data(Source source, int minTier = 1, int maxTier = int.MaxValue) : base(LocalisationKeys.None, LocalisationKeys.None)
        {
            m_source = source;
            m_minTier = minTier;
            m_maxTier = maxTier;

            switch (m_source)
            {
                // Get only unlocked and unselected cars from the Zalnovia save manager
                case Source.SaveGame:
                {
                    m_savedCarList = new List<Save.CarSaveData>();

                    int selectedCarIndex = HutchSaveManager<Save>.Current.CurrentCarIndex;
                    List<Save.CarSaveData> cars = HutchSaveManager<Save>.Current.Cars;

                    for(int i = 0, iEnd = cars.Count; i < iEnd; ++i)
                    {
                        // Skip the already selected car
                        if (i == selectedCarIndex)
                            continue;

                        Save.CarSaveData saveData = cars[i];

                        // Saved cars whose guid doesn't resolve in the database are left out of
                        // the list.
                        CarData carData = CarDatabase.GetByGuid(saveData.CarDataGuid);
                        if (carData != null)
                        {
                            if ((carData.Tier >= m_minTier) && (carData.Tier <= m_maxTier))
                            {
                                m_savedCarList.Add(saveData);
                            }
                        }
                    }
                    break;
                }

                // Get all cars from the CarDatabase
                case Source.CarDatabase:
                {
                    m_carDataList = new List<CarData>();

                    IEnumerable<CarData> carDataList = CarDatabase.All();
                    foreach(CarData carData in carDataList)
                    {
                        if ((carData.Tier >= m_minTier) && (carData.Tier <= m_maxTier))
                        {
                            m_carDataList.Add(carData);
                        }
                    }
                    break;
                }
            }
        }
    }

    [SerializeField]
    private HutchText m_carCountLabel;

    [SerializeField]
    private CarSelectScrollRect m_carSelectScrollRect;

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (m_popupData != null)
        {
            // Checked first. Because the constructor sets only one list, the else branch runs only
            // for a CarDatabase source.
            if (m_popupData.SavedCarList != null)
            {
                UpdateCarCountLabel(m_popupData.SavedCarList.Count);

                if (m_carSelectScrollRect != null)
                {
                    m_carSelectScrollRect.Init(m_popupData.SavedCarList);
                }               
            }
            else if (m_popupData.CarDataList != null)
            {
                UpdateCarCountLabel(m_popupData.CarDataList.Count);

                if (m_carSelectScrollRect != null)
                {
                    m_carSelectScrollRect.Init(m_popupData.CarDataList);
                }
            }
        }
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        SubscribeTo(GameUIEventCode.CarSelected, OnCarSelected);
    }

    private void OnCarSelected(System.Enum evt, object parameter)
    {
        if (parameter is Save.CarSaveData)
        {
            Save.CarSaveData carSaveData = parameter as Save.CarSaveData;

            // FindCarIndex returns -1 when the car isn't found, and in that case the current car
            // is left unchanged.
            int carIndex = HutchSaveManager<Save>.Current.FindCarIndex(carSaveData);
            if (carIndex != -1)
            {
                HutchSaveManager<Save>.Current.CurrentCarIndex = carIndex;
            }
        }
        else if(parameter is CarData)
        {
            // A CarData selection is only logged; no car changes.
            Debug.Log("CarSelectPopup:OnCarSelected does not currently support a CarData parameter!");
        }
        else
        {
            Debug.LogError("CarSelectPopup:OnCarSelected expected to receive a Save.CarSaveData or CarData!");
        }

        // Closes for every parameter, including unsupported or unexpected types.
        Close();
    }

    /// <summary>
    /// Chooses a prompt or an empty message by count, and single-tier or range wording by whether
    /// MinTier equals MaxTier. For example, count 0 with tiers 2 and 4 gives "NO TIER [2-4] CARS
    /// AVAILABLE." Reads m_popupData without a null check, so it must run only after the data is
    /// set, as RefreshContent ensures.
    /// </summary>
    private void UpdateCarCountLabel(int numCars)
    {
       if(m_carCountLabel != null)
        {
            if(numCars > 0)
            {
                if(m_popupData.MinTier == m_popupData.MaxTier)
                {
                    m_carCountLabel.text = string.Format("PLEASE SELECT A TIER {0} CAR.", m_popupData.MinTier);
                }
                else
                {
                    m_carCountLabel.text = string.Format("PLEASE SELECT A TIER [{0}-{1}] CAR.", m_popupData.MinTier, m_popupData.MaxTier);
                }
            }
            else
            {
                if (m_popupData.MinTier == m_popupData.MaxTier)
                {
                    m_carCountLabel.text = string.Format("NO TIER {0} CARS AVAILABLE.", m_popupData.MinTier);
                }
                else
                {
                    m_carCountLabel.text = string.Format("NO TIER [{0}-{1}] CARS AVAILABLE.", m_popupData.MinTier, m_popupData.MaxTier);
                }
            }
        }
    }
}
