/*
 * Describes a loadable screen prefab by id and resource path, with optional A/B variants whose
 * path replaces the default when the static test group matches. That group is shared by every
 * ScreenResource, so changing it redirects PrefabPath on all of them at once.
 * ScreenResourceRequest carries one load request and returns the asset from either a synchronous
 * load or a pending asynchronous one.
 */
using UnityEngine;


[System.Serializable]
public class ScreenResource
{
	#region Exposed Classes
	[System.Serializable]
	public class ScreenResourceAB
	{
		public HutchScreenBase m_prefab;
		public string m_prefabPath;
		public ABGroup m_abGroup = ABGroup.A;
		[HideInInspector]
		public string m_guid = string.Empty;
	}

	public enum ABGroup
	{
		None = 0,
		A = 1,
		B = 2,
		C = 3,
		D = 4,
		E = 5
	}
	#endregion

	#region Static Exposed Functions
	/// <summary>
	/// Static, so one value applies to every ScreenResource.
	/// </summary>
	public static ABGroup ABTestingGroup { get { return m_abGroup; } set { m_abGroup = value; } }
	#endregion
	#region Exposed Functions
	public string ID { get { return m_id; } set { m_id = value; } }
	public bool EnableABTesting { get { return m_enableABTesting; } set { m_enableABTesting = value; } }
	public bool Prewarm { get { return m_prewarm; } set { m_prewarm = value; } }
	public string PrefabPath { 
		get { 
			// Returns the first variant whose group equals the static group and whose path is
			// non-empty. For example, group B with variants A:"a", B:"", B:"b" gives "b". If no
			// variant matches, if testing is off, or if the group is None, the base path is used.
			if(m_enableABTesting && m_abGroup != ABGroup.None && m_abTests.Length > 0)
			{
				for(int i = 0; i < m_abTests.Length; i++)
				{
					if(m_abTests[i].m_abGroup == m_abGroup && !string.IsNullOrEmpty(m_abTests[i].m_prefabPath))
					{
						return m_abTests[i].m_prefabPath;
					}
				}
			}
			return m_prefabPath;
		} 
		set { m_prefabPath = value; }
	}
	public HutchScreenBase Instance { get { return m_instance; } set { m_instance = value; } }
	public int ResourceIndex{ get { return m_resourceIndex; } set { m_resourceIndex = value; } }
	public bool LoadRequested { get { return m_loadRequested; } set { m_loadRequested = value; } }
	public ScreenResourceAB[] ABTests { get { return m_abTests; } set { m_abTests = value; } }
	#endregion

	#region Fields
	[SerializeField] string m_id = "New Screen";
	[HideInInspector][SerializeField] string m_guid = string.Empty;
	[SerializeField] string m_prefabPath = string.Empty;
	[SerializeField] HutchScreenBase m_prefab;
	[SerializeField] int m_resourceIndex = -1;
	[SerializeField] bool m_prewarm = false;
	[SerializeField] bool m_enableABTesting = false;
	[SerializeField] ScreenResourceAB[] m_abTests;
	/// <summary>
	/// Instance and LoadRequested are runtime state and are not serialised.
	/// </summary>
	HutchScreenBase m_instance;
	bool m_loadRequested = false;
	static ABGroup m_abGroup = ABGroup.None;

	#endregion
}

public struct ScreenResourceRequest
{
	#region Constructors
	public ScreenResourceRequest(string path, int resourceIndex, bool openOnLoad, object payload = null, bool isForward = true, bool isImmediate = false)
	{
		m_path = path;
		m_resourceIndex = resourceIndex;
		m_openOnLoad = openOnLoad;
		m_payload = payload;
		m_isForward = isForward;
		m_isImmediate = isImmediate;
		// A struct constructor must assign every field, which is why these are set to null
		// explicitly.
		m_asyncRequest = null;
		m_syncAsset = null;
	}

	#endregion
	#region Exposed Functions
	public UnityEngine.Object Asset { 
		get 
		{ 
			// Once an async request is set it takes precedence, and it yields null until it
			// finishes; without one, the synchronous asset is returned.
			if(m_asyncRequest == null)
			{
				return m_syncAsset;
			}else{
				return m_asyncRequest.isDone ? m_asyncRequest.asset : null;
			}
		}
	}
	/// <summary>
	/// This is a struct, so these setters change only the copy they are called on.
	/// </summary>
	public void SetAsyncRequest(UnityEngine.ResourceRequest asyncRequest) { m_asyncRequest = asyncRequest; }
	public void SetSyncType(UnityEngine.Object syncAsset) { m_syncAsset = syncAsset; }
	#endregion
	#region Public Fields
	public string m_path;
	public int m_resourceIndex;
	public bool m_openOnLoad;
	public object m_payload;
	public bool m_isForward;
	public bool m_isImmediate;

	ResourceRequest m_asyncRequest;
	UnityEngine.Object m_syncAsset;
	#endregion
}
