/*
 * Holds one reward row as flat values: lowercase private fields that Unity serializes through
 * SerializeField, each exposed by a public property whose getter and setter read and write the
 * field with no checks or conversion. It carries the same reward groups as RaceEventReward, but in
 * flat form. It uses numbered slots where RaceEventReward uses arrays, string names where
 * RaceEventReward holds GUIDs, and an int upgrade currency amount where RaceEventReward uses a
 * float. Nothing here keeps the values consistent with each other.
 */
using System;

/// <summary>
/// Serializable lets Unity store instances of this class inside another serialized object, such as
/// a list field of an asset; without it the nested object would be skipped by the serializer.
/// </summary>
[Serializable]
public class RaceEventsRewardsImportData
{
    /// <summary>
    /// Unity serializes private fields only when they carry SerializeField, so removing an
    /// attribute drops that value from stored data, and values are stored under these exact field
    /// names, so renaming a field loses its stored value.
    /// </summary>
    [UnityEngine.SerializeField]
    private string name;

    /// <summary>
    /// Whole-number amount per overtake; no range is enforced, so a negative value passes through
    /// unchanged.
    /// </summary>
    [UnityEngine.SerializeField]
    private int cashperovertake;

    /// <summary>
    /// The four win-condition values are independent ints, and each is 0 on an instance made with
    /// new until something sets it.
    /// </summary>
    [UnityEngine.SerializeField]
    private int goldwincondition;

    [UnityEngine.SerializeField]
    private int cashwincondition;

    [UnityEngine.SerializeField]
    private int xpwincondition;

    /// <summary>
    /// Whole-number tier value; the matching field in RaceEventReward is m_unlockTier.
    /// </summary>
    [UnityEngine.SerializeField]
    private int tierwincondition;

    /// <summary>
    /// Enum field; an instance made with new holds the enum's zero value here.
    /// </summary>
    [UnityEngine.SerializeField]
    private AdditionalRewardType additionalrewardtype;

    /// <summary>
    /// Identifies the additional reward by a string name, where RaceEventReward holds a GUID in
    /// m_additionalRewardId; this class does not turn one into the other.
    /// </summary>
    [UnityEngine.SerializeField]
    private string additionalrewardname;

    [UnityEngine.SerializeField]
    private int additionalrewardamount;



    /// <summary>
    /// chance0bonus to chance5bonus are six separate fields, the same count as the float[6]
    /// m_nBonusChance array in RaceEventReward.BonusRewards, so slot numbers run from 0 to 5.
    /// </summary>
    [UnityEngine.SerializeField]
    private float chance0bonus;

    [UnityEngine.SerializeField]
    private float chance1bonus;

    [UnityEngine.SerializeField]
    private float chance2bonus;

    [UnityEngine.SerializeField]
    private float chance3bonus;

    [UnityEngine.SerializeField]
    private float chance4bonus;

    [UnityEngine.SerializeField]
    private float chance5bonus;

    /// <summary>
    /// Each bonus reward below comes as a chance followed by its payload (amount, crate type or
    /// name), and no chance field is range-checked here.
    /// </summary>
    [UnityEngine.SerializeField]
    private float goldchance;

    [UnityEngine.SerializeField]
    private int goldamount;

    [UnityEngine.SerializeField]
    private float keyschance;

    /// <summary>
    /// The crate type sits between the keys chance and the keys amount; Unity lists serialized
    /// fields in declaration order, so moving it changes the Inspector layout but not what is
    /// stored.
    /// </summary>
    [UnityEngine.SerializeField]
    private LootCrateType lootcratetype;

    [UnityEngine.SerializeField]
    private int keysamount;

    [UnityEngine.SerializeField]
    private float upgradecurrencychance;

    /// <summary>
    /// Stored as int, while RaceEventReward.BonusRewards keeps m_upgradeCurrencyAmount as a float.
    /// </summary>
    [UnityEngine.SerializeField]
    private int upgradecurrencyamount;

    [UnityEngine.SerializeField]
    private float carchance;

    /// <summary>
    /// The car is referenced by a name string, where BonusRewards holds m_carId as a GUID.
    /// </summary>
    [UnityEngine.SerializeField]
    private string carname;

    /// <summary>
    /// A group-level augment chance plus five numbered slots, each with its own chance and name;
    /// five matches the AugmentReward[5] array in BonusRewards.
    /// </summary>
    [UnityEngine.SerializeField]
    private float augmentchance;

    /// <summary>
    /// Slots are independent fields, so an unused slot on an instance made with new keeps a chance
    /// of 0 and a null name.
    /// </summary>
    [UnityEngine.SerializeField]
    private float augment1chance;

    [UnityEngine.SerializeField]
    private string augment1name;

    [UnityEngine.SerializeField]
    private float augment2chance;

    [UnityEngine.SerializeField]
    private string augment2name;

    [UnityEngine.SerializeField]
    private float augment3chance;

    [UnityEngine.SerializeField]
    private string augment3name;

    [UnityEngine.SerializeField]
    private float augment4chance;

    [UnityEngine.SerializeField]
    private string augment4name;

    [UnityEngine.SerializeField]
    private float augment5chance;

    [UnityEngine.SerializeField]
    private string augment5name;

    /// <summary>
    /// Same layout as the augments plus an int amount per slot; the five slots match the
    /// ResourceReward[5] array in BonusRewards.
    /// </summary>
    [UnityEngine.SerializeField]
    private float resourcechance;

    [UnityEngine.SerializeField]
    private float resource1chance;

    [UnityEngine.SerializeField]
    private string resource1name;

    [UnityEngine.SerializeField]
    private int resource1amount;

    [UnityEngine.SerializeField]
    private float resource2chance;

    [UnityEngine.SerializeField]
    private string resource2name;

    [UnityEngine.SerializeField]
    private int resource2amount;

    [UnityEngine.SerializeField]
    private float resource3chance;

    [UnityEngine.SerializeField]
    private string resource3name;

    [UnityEngine.SerializeField]
    private int resource3amount;

    [UnityEngine.SerializeField]
    private float resource4chance;

    [UnityEngine.SerializeField]
    private string resource4name;

    [UnityEngine.SerializeField]
    private int resource4amount;

    [UnityEngine.SerializeField]
    private float resource5chance;

    [UnityEngine.SerializeField]
    private string resource5name;

    [UnityEngine.SerializeField]
    private int resource5amount;



    // Public Properties

    public string Name
    {
        // This accessor and every one below is a plain pass-through: the setter stores any value,
        // including negatives or null, and the getter returns it unchanged.
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public int Cashperovertake
    {
        get
        {
            return cashperovertake;
        }
        set
        {
            cashperovertake = value;
        }
    }

    public int Goldwincondition
    {
        get
        {
            return goldwincondition;
        }
        set
        {
            goldwincondition = value;
        }
    }

    public int Cashwincondition
    {
        get
        {
            return cashwincondition;
        }
        set
        {
            cashwincondition = value;
        }
    }

    public int Xpwincondition
    {
        get
        {
            return xpwincondition;
        }
        set
        {
            xpwincondition = value;
        }
    }

    public int Tierwincondition
    {
        get
        {
            return tierwincondition;
        }
        set
        {
            tierwincondition = value;
        }
    }

    /// <summary>
    /// Property names keep their casing as they stand, such as ADDITIONALREWARDTYPE and
    /// LOOTCRATETYPE, so callers must use that exact spelling.
    /// </summary>
    public AdditionalRewardType ADDITIONALREWARDTYPE
    {
        get
        {
            return additionalrewardtype;
        }
        set
        {
            additionalrewardtype = value;
        }
    }

    public string Additionalrewardname
    {
        get
        {
            return additionalrewardname;
        }
        set
        {
            additionalrewardname = value;
        }
    }

    public int Additionalrewardamount
    {
        get
        {
            return additionalrewardamount;
        }
        set
        {
            additionalrewardamount = value;
        }
    }



    /// <summary>
    /// The six bonus chance properties map one to one onto the numbered fields; there is no
    /// indexer, so code that reads them by slot number must pick the property for each slot.
    /// </summary>
    public float Chance0bonus
    {
        get
        {
            return chance0bonus;
        }
        set
        {
            chance0bonus = value;
        }
    }

    public float Chance1bonus
    {
        get
        {
            return chance1bonus;
        }
        set
        {
            chance1bonus = value;
        }
    }

    public float Chance2bonus
    {
        get
        {
            return chance2bonus;
        }
        set
        {
            chance2bonus = value;
        }
    }

    public float Chance3bonus
    {
        get
        {
            return chance3bonus;
        }
        set
        {
            chance3bonus = value;
        }
    }

    public float Chance4bonus
    {
        get
        {
            return chance4bonus;
        }
        set
        {
            chance4bonus = value;
        }
    }

    public float Chance5bonus
    {
        get
        {
            return chance5bonus;
        }
        set
        {
            chance5bonus = value;
        }
    }

    /// <summary>
    /// Goldchance and Goldamount are independent, so a nonzero amount with a zero chance is not
    /// prevented here.
    /// </summary>
    public float Goldchance
    {
        get
        {
            return goldchance;
        }
        set
        {
            goldchance = value;
        }
    }

    public int Goldamount
    {
        get
        {
            return goldamount;
        }
        set
        {
            goldamount = value;
        }
    }

    public float Keyschance
    {
        get
        {
            return keyschance;
        }
        set
        {
            keyschance = value;
        }
    }

    /// <summary>
    /// Exposes the crate type stored beside the keys values.
    /// </summary>
    public LootCrateType LOOTCRATETYPE
    {
        get
        {
            return lootcratetype;
        }
        set
        {
            lootcratetype = value;
        }
    }

    public int Keysamount
    {
        get
        {
            return keysamount;
        }
        set
        {
            keysamount = value;
        }
    }

    /// <summary>
    /// The amount below is an int; C# converts int to float implicitly, and the result is exact
    /// only up to 16,777,216 in magnitude.
    /// </summary>
    public float Upgradecurrencychance
    {
        get
        {
            return upgradecurrencychance;
        }
        set
        {
            upgradecurrencychance = value;
        }
    }

    public int Upgradecurrencyamount
    {
        get
        {
            return upgradecurrencyamount;
        }
        set
        {
            upgradecurrencyamount = value;
        }
    }

    public float Carchance
    {
        get
        {
            return carchance;
        }
        set
        {
            carchance = value;
        }
    }

    public string Carname
    {
        get
        {
            return carname;
        }
        set
        {
            carname = value;
        }
    }

    /// <summary>
    /// Augmentchance is stored apart from the per-slot chances, and nothing here requires the slot
    /// chances to add up to any total.
    /// </summary>
    public float Augmentchance
    {
        get
        {
            return augmentchance;
        }
        set
        {
            augmentchance = value;
        }
    }

    public float Augment1chance
    {
        get
        {
            return augment1chance;
        }
        set
        {
            augment1chance = value;
        }
    }

    public string Augment1name
    {
        get
        {
            return augment1name;
        }
        set
        {
            augment1name = value;
        }
    }

    public float Augment2chance
    {
        get
        {
            return augment2chance;
        }
        set
        {
            augment2chance = value;
        }
    }

    public string Augment2name
    {
        get
        {
            return augment2name;
        }
        set
        {
            augment2name = value;
        }
    }

    public float Augment3chance
    {
        get
        {
            return augment3chance;
        }
        set
        {
            augment3chance = value;
        }
    }

    public string Augment3name
    {
        get
        {
            return augment3name;
        }
        set
        {
            augment3name = value;
        }
    }

    public float Augment4chance
    {
        get
        {
            return augment4chance;
        }
        set
        {
            augment4chance = value;
        }
    }

    public string Augment4name
    {
        get
        {
            return augment4name;
        }
        set
        {
            augment4name = value;
        }
    }

    public float Augment5chance
    {
        get
        {
            return augment5chance;
        }
        set
        {
            augment5chance = value;
        }
    }

    public string Augment5name
    {
        get
        {
            return augment5name;
        }
        set
        {
            augment5name = value;
        }
    }

    public float Resourcechance
    {
        get
        {
            return resourcechance;
        }
        set
        {
            resourcechance = value;
        }
    }

    /// <summary>
    /// Resource slot properties come in chance, name and amount triples for slots 1 to 5.
    /// </summary>
    public float Resource1chance
    {
        get
        {
            return resource1chance;
        }
        set
        {
            resource1chance = value;
        }
    }

    public string Resource1name
    {
        get
        {
            return resource1name;
        }
        set
        {
            resource1name = value;
        }
    }

    public int Resource1amount
    {
        get
        {
            return resource1amount;
        }
        set
        {
            resource1amount = value;
        }
    }

    public float Resource2chance
    {
        get
        {
            return resource2chance;
        }
        set
        {
            resource2chance = value;
        }
    }

    public string Resource2name
    {
        get
        {
            return resource2name;
        }
        set
        {
            resource2name = value;
        }
    }

    public int Resource2amount
    {
        get
        {
            return resource2amount;
        }
        set
        {
            resource2amount = value;
        }
    }

    public float Resource3chance
    {
        get
        {
            return resource3chance;
        }
        set
        {
            resource3chance = value;
        }
    }

    public string Resource3name
    {
        get
        {
            return resource3name;
        }
        set
        {
            resource3name = value;
        }
    }

    public int Resource3amount
    {
        get
        {
            return resource3amount;
        }
        set
        {
            resource3amount = value;
        }
    }

    public float Resource4chance
    {
        get
        {
            return resource4chance;
        }
        set
        {
            resource4chance = value;
        }
    }

    public string Resource4name
    {
        get
        {
            return resource4name;
        }
        set
        {
            resource4name = value;
        }
    }

    public int Resource4amount
    {
        get
        {
            return resource4amount;
        }
        set
        {
            resource4amount = value;
        }
    }

    public float Resource5chance
    {
        get
        {
            return resource5chance;
        }
        set
        {
            resource5chance = value;
        }
    }

    public string Resource5name
    {
        get
        {
            return resource5name;
        }
        set
        {
            resource5name = value;
        }
    }

    /// <summary>
    /// Last accessor; adding a new value to this class means adding both a SerializeField field and
    /// a matching property.
    /// </summary>
    public int Resource5amount
    {
        get
        {
            return resource5amount;
        }
        set
        {
            resource5amount = value;
        }
    }
}
