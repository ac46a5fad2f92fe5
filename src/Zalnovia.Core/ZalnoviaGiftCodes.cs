/*
 * Holds promotional codes that are read from A/B test attributes and lets callers check and redeem
 * each one once per player. Awake builds the code table and fills it from up to ten numbered
 * attribute slots, and the table is reloaded whenever new test data arrives. AddGiftCode creates
 * or updates an entry and restores its used flag from ZalnoviaPlayerPrefs. RedeemGiftCode fires
 * the GiftCodeRedeemed callback, marks the entry used and saves that under a GiftCodeUsed_ key, so
 * the code stays spent across restarts.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

// Hash/Seen Promotional Code Handler

public class ZalnoviaGiftCodes : HutchSingleton<ZalnoviaGiftCodes>
{
	private const int m_nMaxGiftCodes = 10;
	
	private const string m_sCodeUsedKey = "GiftCodeUsed_";
	
	[Serializable]
	public class GiftCode
	{
		public string m_sCode = "ABCD";
        public string m_sGift = "none";
		public bool m_bActive = false;
		public bool m_bUsed = false;
	}
	
    public static Action<string, string> GiftCodeRedeemed = null;
	
	private Dictionary<string, GiftCode> m_giftCodes = null;
	
    private void Awake()
    {
        m_giftCodes = new Dictionary<string, GiftCode>();
		
		// Subscribing before the first load means later test data runs SetupGiftCodes again.
		// AddGiftCode then updates existing entries in place rather than adding duplicates.
		HutchAnalytics.Get.ABTestDataReceived += this.SetupGiftCodes;
		this.SetupGiftCodes();
    }
	
	private void OnDestroy()
	{
		m_giftCodes.Clear();
	}
	
	public GiftCode GetGiftCode(string sCode)
	{
		return m_giftCodes.ContainsKey(sCode) ? m_giftCodes[sCode] : null;
	}
	
	public bool IsGiftCodeRedeemable(string sCode)
	{
		if(!m_giftCodes.ContainsKey(sCode))
			return false;
		GiftCode gift = m_giftCodes[sCode];
		if(!gift.m_bActive || gift.m_bUsed)
			return false;
		return true;
	}
	
	public bool RedeemGiftCode(string sCode)
	{
		if(!m_giftCodes.ContainsKey(sCode))
			return false;
		GiftCode gift = m_giftCodes[sCode];
		if(!gift.m_bActive || gift.m_bUsed)
			return false;
		
		// Redeem!!
		if(GiftCodeRedeemed != null)
		{
			// Handlers run before the used flag is set and saved, so a handler that redeems the
			// same code again would find it still redeemable.
			GiftCodeRedeemed(sCode, gift.m_sGift);
		}
		gift.m_bUsed = true;
		ZalnoviaPlayerPrefs.SetInt(ZalnoviaGiftCodes.m_sCodeUsedKey + sCode, 1);
		HutchCore.DebugLog("ZalnoviaGiftCodes: gift code redeemed: " + sCode + " => " + gift.m_sGift);
		return true;
	}
	
	public bool AddGiftCode(string sCode, string sGift, bool bActive)
	{
		if(sCode == null || sGift == null)
			return false;
		
		GiftCode gift = null;
		if(!m_giftCodes.ContainsKey(sCode))
		{
			gift = new GiftCode();
			m_giftCodes.Add(sCode, gift);
		}
		else
		{
			gift = m_giftCodes[sCode];
		}
		
		gift.m_sCode = sCode;
		gift.m_sGift = sGift;
		gift.m_bActive = bActive;
		// The used flag is only raised here and never cleared, so re-adding a spent code keeps it
		// spent even when it is set active again.
		if(ZalnoviaPlayerPrefs.GetInt(ZalnoviaGiftCodes.m_sCodeUsedKey + sCode, 0) == 1)
		{
			gift.m_bUsed = true;
		}
		
		HutchCore.DebugLog("ZalnoviaGiftCodes: gift code added: " + sCode + " => " + sGift + " " + (!bActive ? "[inactive]" : "[active]") + " " + (!gift.m_bUsed ? "[unused]" : "[used]"));
		return true;
	}
	
	private void SetupGiftCodes()
    {
		for(int i=0; i<ZalnoviaGiftCodes.m_nMaxGiftCodes; i++)
		{
			string code = HutchAnalytics.GetABTestAttributeString("GiftCode" + i + "_Code", null, HutchAnalytics.EAnalyticsProvider.k_eNone);
			if(code != null)
			{
				// A slot that has a code but no gift attribute reaches AddGiftCode with a null
				// gift and is rejected. A missing Active attribute defaults to true.
				string gift = HutchAnalytics.GetABTestAttributeString("GiftCode" + i + "_Gift", null, HutchAnalytics.EAnalyticsProvider.k_eNone);
				bool active = HutchAnalytics.GetABTestAttributeBool("GiftCode" + i + "_Active", true, HutchAnalytics.EAnalyticsProvider.k_eNone);
				this.AddGiftCode(code, gift, active);
			}
		}
    }

	public string CalculateMD5Hash(string input)
    {
        // step 1, calculate MD5 hash from input
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        // Encoding.ASCII turns each non-ASCII character into '?', so inputs that differ only in
        // such characters hash alike.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);
 
        // step 2, convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // Two lowercase hex digits per byte turn the 16-byte digest into a 32-character
            // string.
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
