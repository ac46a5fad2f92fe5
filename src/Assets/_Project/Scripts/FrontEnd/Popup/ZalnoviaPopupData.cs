/// <summary>
/// What a popup is opened with: its title and body, as texts or as localisation keys (None: the prefab's own).
/// </summary>
public class ZalnoviaPopupData
{
	private string m_title;
	private string m_body;
	private LocalisationKeys m_titleKey = LocalisationKeys.None;
	private LocalisationKeys m_bodyKey = LocalisationKeys.None;

	public ZalnoviaPopupData(string title, string body)
	{
		m_title = title;
		m_body = body;
	}

	public ZalnoviaPopupData(LocalisationKeys title, LocalisationKeys body)
	{
		m_titleKey = title;
		m_bodyKey = body;
	}

	public string Title
	{
		get { return m_titleKey != LocalisationKeys.None ? HutchText.Localise(m_titleKey) : m_title; }
	}

	public string Body
	{
		get { return m_bodyKey != LocalisationKeys.None ? HutchText.Localise(m_bodyKey) : m_body; }
	}
}
