using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/*** Keeps the live save and writes it as JSON under Application.persistentDataPath ***/

public class HutchSaveManager<T> : MonoBehaviour where T : ZalnoviaSaveRoot, new()
{
	protected static HutchSaveManager<T> ms_instance;
	private static T ms_current;

	// Serializable types such as GUID keep their private fields, as Unity serializes them
	private static readonly JsonSerializerSettings ms_settings = new JsonSerializerSettings
	{
		ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
	};

	public static HutchSaveManager<T> Instance
	{
		get { return ms_instance; }
	}

	public static T Current
	{
		get { return ms_current; }
	}

	protected virtual void Awake()
	{
		ms_instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (ms_instance == this)
		{
			ms_instance = null;
		}
	}

	protected static string SavePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name + ".sav");
	}

	protected static bool HasSave(string name)
	{
		return File.Exists(SavePath(name));
	}

	protected static bool LoadlLocal(string name)
	{
		try
		{
			T save = JsonConvert.DeserializeObject<T>(File.ReadAllText(SavePath(name)), ms_settings);
			if (save == null)
			{
				return false;
			}
			ms_current = save;
			ms_current.PostLoad();
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("HutchSaveManager:LoadlLocal - " + name + ": " + e.Message);
			return false;
		}
	}

	protected static void ResetLocal(string name)
	{
		ms_current = new T();
		ms_current.Reset();
		SaveLocalAsync(name);
	}

	// Writes the save when its serialized data changed since the last write
	protected static void SaveLocalAsync(string name)
	{
		if (ms_current == null)
		{
			return;
		}
		ms_current.PreSave();
		string json = JsonConvert.SerializeObject(ms_current, ms_settings);
		byte[] hash;
		using (SHA1 sha1 = SHA1.Create())
		{
			hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(json));
		}
		if (ms_current.m_hash != null && ms_current.m_hash.AsSpan().SequenceEqual(hash))
		{
			return;
		}
		File.WriteAllText(SavePath(name), json);
		ms_current.m_hash = hash;
		ms_current.PostSave();
	}
}
