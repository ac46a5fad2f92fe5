/*
 * Serializable save-data base types: ZalnoviaSave holds an extras dictionary, a hash and no-op
 * virtual hooks for subclasses to override, and ZalnoviaSaveRoot adds version, force, resolved and
 * device-id fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ZalnoviaSave {
	internal Dictionary<string, object> m_extras;
	internal byte [] m_hash;	// SHA1 hash of the serialized data

	internal virtual void Reset() {}
	internal virtual void PreSave() {}
	internal virtual void PostSave() {}
	internal virtual void PostLoad() {}
}

[Serializable]
public class ZalnoviaSaveRoot : ZalnoviaSave {
	public UInt32 _version;
	public bool _force;
	public bool _resolved;
	public string _deviceId;
}
