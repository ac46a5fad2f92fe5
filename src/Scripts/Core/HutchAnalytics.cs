using System;
using System.Collections.Generic;

// Sends the game's analytics events to the analytics providers and reads their A/B-test attributes.

public class HutchAnalytics : HutchSingleton<HutchAnalytics>
{
	[Flags]
	public enum EAnalyticsProvider
	{
		k_eNone = 0,		// the default event providers
		k_fuse = 1 << 0,
		k_all = ~0
	}

	public EAnalyticsProvider m_eDefaultEventProviders = EAnalyticsProvider.k_all;

	[NonSerialized]
	public Action ABTestDataReceived = null;

	public static void LogEvent( string sEvent, Dictionary<string, object> attributes, EAnalyticsProvider eProviders )
	{
		if ( eProviders == EAnalyticsProvider.k_eNone )
		{
			eProviders = HutchSingleton<HutchAnalytics>.Exists ? HutchSingleton<HutchAnalytics>.Get.m_eDefaultEventProviders : EAnalyticsProvider.k_eNone;
		}
		if ( eProviders != EAnalyticsProvider.k_eNone )
		{
			AnalyticsService.LogEvent( sEvent, attributes );
		}
	}

	public static void LogCurrencyGiven( string sCurrency, int nAmount, string sRewardType, float fBonus, EAnalyticsProvider eProviders )
	{
		LogEvent( "CurrencyGiven", new Dictionary<string, object> { { "currency", sCurrency }, { "amount", nAmount }, { "rewardType", sRewardType }, { "bonus", fBonus } }, eProviders );
	}

	public static void LogCurrencyBalance( string sCurrency, int nBalance, EAnalyticsProvider eProviders )
	{
		LogEvent( "CurrencyBalance", new Dictionary<string, object> { { "currency", sCurrency }, { "balance", nBalance } }, eProviders );
	}

	public static void LogCurrencySpent( string sCurrency, int nAmount, string sItemType, string sItem, float fDiscount, EAnalyticsProvider eProviders )
	{
		LogEvent( "CurrencySpent", new Dictionary<string, object> { { "currency", sCurrency }, { "amount", nAmount }, { "itemType", sItemType }, { "item", sItem }, { "discount", fDiscount } }, eProviders );
	}

	public static void LogPurchaseAttempt( string sProductId, string sTransactionId, string sData, byte[] rawData, string sSignature, bool bSucceeded, bool bIsActualSale, EAnalyticsProvider eProviders )
	{
		LogEvent( "PurchaseAttempt", new Dictionary<string, object> { { "productId", sProductId }, { "transactionId", sTransactionId }, { "succeeded", bSucceeded }, { "actualSale", bIsActualSale } }, eProviders );
	}

	public static string GetABTestAttributeString( string sKey, string sDefault, EAnalyticsProvider eProviders )
	{
		string sValue;
		return AnalyticsService.ABTestAttributes.TryGetValue( sKey, out sValue ) ? sValue : sDefault;
	}

	public static bool GetABTestAttributeBool( string sKey, bool bDefault, EAnalyticsProvider eProviders )
	{
		bool bValue;
		return bool.TryParse( GetABTestAttributeString( sKey, null, eProviders ), out bValue ) ? bValue : bDefault;
	}
}
