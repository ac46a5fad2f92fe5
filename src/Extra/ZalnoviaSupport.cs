/// <summary>
/// Routes player support requests to email. Awake reads the localised EMAIL_INTRODUCTION text once,
/// and ShowConversation sends it to the configured address and title through ZalnoviaEmail.Send,
/// asking for device details to be attached. The FAQ, inbox, push registration and lifecycle
/// methods have empty bodies, and InboxUnreadMessageCount returns 0. The Helpshift and COPPA fields
/// are read nowhere in this class.
/// </summary>
public class ZalnoviaSupport : HutchSingleton<ZalnoviaSupport>
{
	public bool m_bEnableCOPPAMode = false;
	
	public string m_sHelpshiftApiKey = string.Empty;
	public string m_sHelpshiftDomain = string.Empty;
	public string m_sHelpshiftAppId = string.Empty;
	public bool m_bEnableHelpshiftPushNotifications = true;
	
	public string m_sSupportEmailAddress = "support@studio.example";
	public string m_sSupportEmailTitle = string.Empty;
	
	private string m_sSupportEmailBody;

    private void Awake()
    {
		this.m_sSupportEmailBody = HutchCore.Localise("EMAIL_INTRODUCTION");
    }
	
    private void Start()
    {
      
    }

    private void OnDestroy()
    {
		
    }

    private void OnApplicationQuit()
    {
        
    }

    private void Update()
    {
        
    }
    
    public void RegisterDeviceToken(string token, byte[] tokenBytes)
    {
        
    }
	
	public void RegisterForPushNotifications(string senderId)
	{
	
	}

    public void ShowFAQ()
    {
		
    }

	public void ShowFAQSection(string section)
	{
		
    }
	
	public void ShowFAQQuestion(string question)
	{
		
    }

    public void ShowConversation()
    {
		ZalnoviaEmail.Send(m_sSupportEmailAddress, m_sSupportEmailTitle, m_sSupportEmailBody, true);
	}

    public void ShowInbox()
    {
		
    }
	
	public int InboxUnreadMessageCount()
	{
		return 0;
	}
}
