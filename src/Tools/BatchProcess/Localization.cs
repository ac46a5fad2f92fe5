/*
 * Stores localization rows in a ScriptableObject. Each LocalizationData row pairs a Key with
 * Wlimit, Wlimitexample, Notes and one text column per language code from EN to ZHTW. Localization
 * keeps these rows in the dataArray it inherits from ScriptableObjectBase. After the asset loads,
 * readers see an empty array, never null.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
public class Localization : ScriptableObjectBase<LocalizationData>
{
    /// <summary>
    /// Unity calls OnEnable when the asset is loaded or created. The null check keeps rows that
    /// were already loaded and only fills in an empty array when there were none.
    /// </summary>
    private void OnEnable()
    {
        if (dataArray == null)
        {
            dataArray = new LocalizationData[0];
        }
    }
}

[Serializable]
public class LocalizationData
{
    /// <summary>
    /// Each column is a private serialized field, so Unity stores it, backing a public property
    /// that callers use. Every property here is a plain get/set with no checks or conversion.
    /// </summary>
    [SerializeField]
    private string key;
    public string Key
    {
        get
        {
            return key;
        }

        set
        {
            key = value;
        }
    }

    /// <summary>
    /// Wlimit and Wlimitexample are strings like every other column; the class neither parses nor
    /// validates them.
    /// </summary>
    [SerializeField]
    private string wlimit;
    public string Wlimit
    {
        get
        {
            return wlimit;
        }

        set
        {
            wlimit = value;
        }
    }

    [SerializeField]
    private string wlimitexample;
    public string Wlimitexample
    {
        get
        {
            return wlimitexample;
        }

        set
        {
            wlimitexample = value;
        }
    }

    [SerializeField]
    private string notes;
    public string Notes
    {
        get
        {
            return notes;
        }

        set
        {
            notes = value;
        }
    }

    /// <summary>
    /// From here on, each field/property pair holds one language column. Each may be null or empty,
    /// since nothing in this class fills or checks them.
    /// </summary>
    [SerializeField]
    private string en;
    public string EN
    {
        get
        {
            return en;
        }

        set
        {
            en = value;
        }
    }

    [SerializeField]
    private string fr;
    public string FR
    {
        get
        {
            return fr;
        }

        set
        {
            fr = value;
        }
    }

    [SerializeField]
    private string de;
    public string DE
    {
        get
        {
            return de;
        }

        set
        {
            de = value;
        }
    }

    [SerializeField]
    private string it;
    public string IT
    {
        get
        {
            return it;
        }

        set
        {
            it = value;
        }
    }

    [SerializeField]
    private string es;
    public string ES
    {
        get
        {
            return es;
        }

        set
        {
            es = value;
        }
    }

    [SerializeField]
    private string esmx;
    public string ESMX
    {
        get
        {
            return esmx;
        }

        set
        {
            esmx = value;
        }
    }

    [SerializeField]
    private string ptbr;
    public string PTBR
    {
        get
        {
            return ptbr;
        }

        set
        {
            ptbr = value;
        }
    }

    [SerializeField]
    private string ja;
    public string JA
    {
        get
        {
            return ja;
        }

        set
        {
            ja = value;
        }
    }

    [SerializeField]
    private string ko;
    public string KO
    {
        get
        {
            return ko;
        }

        set
        {
            ko = value;
        }
    }

    [SerializeField]
    private string ru;
    public string RU
    {
        get
        {
            return ru;
        }

        set
        {
            ru = value;
        }
    }

    [SerializeField]
    private string zhcn;
    public string ZHCN
    {
        get
        {
            return zhcn;
        }

        set
        {
            zhcn = value;
        }
    }

    [SerializeField]
    private string zhtw;
    public string ZHTW
    {
        get
        {
            return zhtw;
        }

        set
        {
            zhtw = value;
        }
    }
}
