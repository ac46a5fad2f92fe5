using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

	#region Debug Panel
	private static readonly int[] ms_debugSteps = { -1000, -1, 1, 1000 };

	// The save manager's debug panel section: the current save, its numbers (and each number of its tables, such
	// as the keys per crate type) edited in steps, and its other values shown
	[DebugPanelRender]
	protected static void RenderDebugPanel()
	{
		if (ms_current == null)
		{
			GUILayout.Label("No save loaded");
			return;
		}
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = field.GetValue(ms_current);
			IDictionary table = value as IDictionary;
			if (value is int)
			{
				field.SetValue(ms_current, EditDebugNumber(field.Name, (int)value));
			}
			else if (table != null && field.FieldType.GetGenericArguments()[1] == typeof(int))
			{
				foreach (object key in new ArrayList(table.Keys))
				{
					table[key] = EditDebugNumber(field.Name + " " + key, (int)table[key]);
				}
			}
			else if (!IsDebugFlags(field))
			{
				DebuggableClassRenderer.ShowValue(field.Name, value);
			}
		}
	}

	// The save's sets of flags, a toggle for each flag
	[DebugPanelRender("Flags")]
	protected static void RenderDebugPanelFlags()
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (IsDebugFlags(field) && ms_current != null)
			{
				object flags = field.GetValue(ms_current);
				foreach (object flag in Enum.GetValues(field.FieldType.GetGenericArguments()[0]))
				{
					bool set = (bool)field.FieldType.GetMethod("Contains").Invoke(flags, new[] { flag });
					if (GUILayout.Toggle(set, flag.ToString()) != set)
					{
						field.FieldType.GetMethod(set ? "Remove" : "Add").Invoke(flags, new[] { flag });
					}
				}
			}
		}
	}

	private static bool IsDebugFlags(FieldInfo field)
	{
		return field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(HashSet<>) && field.FieldType.GetGenericArguments()[0].IsEnum;
	}

	private static int EditDebugNumber(string name, int value)
	{
		using (DebuggableClassRenderer.Item(name))
		{
			GUILayout.Label(value.ToString());
			foreach (int step in ms_debugSteps)
			{
				if (GUILayout.Button(step.ToString("+0;-0")))
				{
					value += step;
				}
			}
		}
		return value;
	}
	#endregion
}
