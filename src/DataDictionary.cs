/*
 * Caches typed values read through an XmlReader so that each path under a node is looked up in the
 * XML once. Entries are grouped first by the reader's NodeName and then by a key built by joining
 * the scope names with underscores. queriedFields records which keys have already been looked at,
 * and dictionary holds the values of the keys that were found. The Get methods check that a path
 * exists, then read, cache and return its value, and log an error and return the type's default
 * when it is missing. The Is*Exist methods cache the value when the path exists, record a miss as
 * well, and Clear empties both maps.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataDictionary {
	/// <summary>
	/// Created on the first GetInstance call and shared by every caller afterward, so cached values
	/// outlive any single reader until Clear runs.
	/// </summary>
	private static DataDictionary instance;

	/// <summary>
	/// Maps a node name to the values found under it, keyed by joined scope path; values are boxed,
	/// so one path can hold an int, float, bool, string, char, List&lt;string&gt; or the null from
	/// IsNodeExist.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> dictionary;
	/// <summary>
	/// Per node name, every key already checked; a key listed here but absent from dictionary marks
	/// a path that an Is*Exist call found missing.
	/// </summary>
	private Dictionary<string, List<string>> queriedFields;

	private DataDictionary()
	{
		dictionary = new Dictionary<string, Dictionary<string, object>>();
		queriedFields = new Dictionary<string, List<string>>();
	}

	/// <summary>
	/// Lazily creates the single instance; the constructor is private, so this is the only way to
	/// reach the cache.
	/// </summary>
	public static DataDictionary GetInstance()
	{
		if (instance == null) {
			instance = new DataDictionary();
		}

		return instance;
	}

	/// <summary>
	/// Returns the int at the scope path, or 0 when the path is missing or was recorded as missing,
	/// logging an error in both cases.
	/// </summary>
	public int GetInt(XmlReader xml, params string[] scopes)
	{
		int value = 0;
		bool fieldQueried = false;

		// Scopes are joined with underscores, e.g. "stats","hp" becomes "stats_hp"; with no scopes
		// the loop never runs and the key stays empty.
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		// Entries are keyed by NodeName alone, so two readers whose nodes share a name also share
		// cached values.
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				// A path that an Is*Exist method recorded as missing returns the default without
				// touching the XML.
				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					// A value that another type's method cached first, such as a float from
					// GetFloat or the null that IsNodeExist stores, is read from the XML instead.
					value = dictionary[xml.NodeName()][key] is int ? (int)dictionary[xml.NodeName()][key] : xml.ReadInt(scopes);
				} else {
					Debug.LogError("Data not exist");
					return value;
				}
			}
		} else {
			// The first query for a node name creates both per-node containers together, which
			// lets the later indexing into dictionary and queriedFields succeed without further
			// checks.
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		// Reached for a first lookup of the key, or when the node name was only just registered
		// above.
		if (!fieldQueried) {
			bool isFieldExsit = false;
			// With no scopes the node itself is read, so it is treated as present without asking
			// the XML.
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				// The first scope is passed separately and the rest as an array, e.g. "a","b","c"
				// checks IsNodeExist("a", {"b","c"}).
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}

			// Only a found value is cached and recorded; a missing path is logged but not added to
			// queriedFields, so each later Get call checks the XML again.
			if (isFieldExsit) {
				value = xml.ReadInt(scopes);

				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}

	/// <summary>
	/// Same flow as GetInt for floats, returning 0 when the path is missing.
	/// </summary>
	public float GetFloat(XmlReader xml, params string[] scopes)
	{
		float value = 0;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					// A cached value of another type, such as an int stored by IsIntExist, is read
					// again from the XML, and the cache keeps the original value.
					value = dictionary[xml.NodeName()][key] is float ? (float)dictionary[xml.NodeName()][key] : xml.ReadFloat(scopes);
				} else {
					Debug.LogError("Data not exist");
					return value;
				}
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			bool isFieldExsit = false;
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}
		
			if (isFieldExsit) {
				value = xml.ReadFloat(scopes);
					
				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}

	/// <summary>
	/// Same flow as GetInt for bools, returning false when the path is missing.
	/// </summary>
	public bool GetBool(XmlReader xml, params string[] scopes)
	{
		bool value = false;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					value = dictionary[xml.NodeName()][key] is bool ? (bool)dictionary[xml.NodeName()][key] : xml.ReadBool(scopes);
				} else {
					Debug.LogError("Data not exist");
					return value;
				}
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			bool isFieldExsit = false;
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}
			
			if (isFieldExsit) {
				value = xml.ReadBool(scopes);
					
				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}
	
	/// <summary>
	/// Same flow as GetInt for strings, returning an empty string rather than null when the path is
	/// missing.
	/// </summary>
	public string GetString(XmlReader xml, params string[] scopes)
	{
		string value = string.Empty;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					value = dictionary[xml.NodeName()][key] is string ? (string)dictionary[xml.NodeName()][key] : xml.ReadString(scopes);
				} else {
					Debug.LogError("Data not exist");
					return value;
				}
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			bool isFieldExsit = false;
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}
			
			if (isFieldExsit) {
				value = xml.ReadString(scopes);
					
				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}
	
	/// <summary>
	/// Same flow as GetInt for chars, returning '\0' when the path is missing.
	/// </summary>
	public char GetChar(XmlReader xml, params string[] scopes)
	{
		char value = '\0';
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					value = dictionary[xml.NodeName()][key] is char ? (char)dictionary[xml.NodeName()][key] : xml.ReadChar(scopes);
				} else {
					Debug.LogError("Data not exist");
					return value;
				}
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			bool isFieldExsit = false;
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}
			
			if (isFieldExsit) {
				value = xml.ReadChar(scopes);
					
				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}
	
	/// <summary>
	/// Returns the names of the child nodes at the scope path, not their contents; returns null
	/// when the path is missing.
	/// </summary>
	public List<string> GetList(XmlReader xml, params string[] scopes)
	{
		List<string> value = null;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				if (dictionary[xml.NodeName()].ContainsKey(key)) {
					// A cached list is returned as the same instance held in the cache, so a
					// caller that changes it changes what every later call sees.
					value = dictionary[xml.NodeName()][key] is List<string> ? (List<string>)dictionary[xml.NodeName()][key] : xml.ReadList(scopes).ConvertAll(node => node.NodeName());
				} else {
					Debug.LogError("List not exist");
					return value;
				}
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			bool isFieldExsit = false;
			if (scopes.Length <= 0) {
				isFieldExsit = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);

				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isFieldExsit = true;
				}
			}
			
			if (isFieldExsit) {
				// Each child reader contributes only its NodeName; e.g. children named "sword" and
				// "shield" give the list {"sword","shield"}.
				List<XmlReader> list = xml.ReadList(scopes);
				
				value = new List<string>();
				foreach (XmlReader node in list) {
					value.Add(node.NodeName());
				}

				// The new list object is both cached and returned, so the caller and the cache
				// hold the same reference from the first call onward.
				dictionary[xml.NodeName()].Add(key, value);
				queriedFields[xml.NodeName()].Add(key);
			} else {
				Debug.LogError("Field not exsit: " + xml.NodeName() + ", " + key);
			}
		}

		return value;
	}
	
	/// <summary>
	/// Answers whether an int path exists, reading and caching the value on a hit so a later GetInt
	/// is served from the cache.
	/// </summary>
	public bool IsIntExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				// For a key seen before, existence is whatever the cache recorded, with no second
				// check of the XML.
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			// The value is read eagerly with the int reader; if a later Get of another type asks
			// for this key, it finds a non-matching type and reads from the XML.
			if (isExist) {
				dictionary[xml.NodeName()].Add(key, xml.ReadInt(scopes));
			}

			// Unlike the Get methods, a miss is recorded too, so a later GetInt on this path logs
			// "Data not exist" and returns 0 without touching the XML.
			queriedFields[xml.NodeName()].Add(key);
		}

		return isExist;
	}
	/// <summary>
	/// Same flow as IsIntExist, caching the value read as a float.
	/// </summary>
	public bool IsFloatExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;
		
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}
		
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}
		
		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				dictionary[xml.NodeName()].Add(key, xml.ReadFloat(scopes));
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}
		
		return isExist;
	}
	/// <summary>
	/// Same flow as IsIntExist, caching the value read as a bool.
	/// </summary>
	public bool IsBoolExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;
		
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}
		
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}
		
		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				dictionary[xml.NodeName()].Add(key, xml.ReadBool(scopes));
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}
		
		return isExist;
	}
	/// <summary>
	/// Same flow as IsIntExist, caching the value read as a string.
	/// </summary>
	public bool IsStringExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;
		
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}
		
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}
		
		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				dictionary[xml.NodeName()].Add(key, xml.ReadString(scopes));
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}
		
		return isExist;
	}
	/// <summary>
	/// Same flow as IsIntExist, caching the value read as a char.
	/// </summary>
	public bool IsCharExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;
		
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}
		
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}
		
		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				dictionary[xml.NodeName()].Add(key, xml.ReadChar(scopes));
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}
		
		return isExist;
	}
	/// <summary>
	/// Same flow as IsIntExist, caching the child node names in the same form GetList builds them.
	/// </summary>
	public bool IsListExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;
		
		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}
			
			key += scope;
		}
		
		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;
				
				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}
		
		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				// Building a fresh list of names here lets a later GetList on this key find a
				// List<string> and return it from the cache.
				List<string> list = new List<string>();

				List<XmlReader> nodes = xml.ReadList(scopes);
				foreach (XmlReader node in nodes) {
					list.Add(node.NodeName());
				}

				dictionary[xml.NodeName()].Add(key, list);
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}
		
		return isExist;
	}
	/// <summary>
	/// Checks only that the path exists, without reading a typed value.
	/// </summary>
	public bool IsNodeExist(XmlReader xml, params string[] scopes)
	{
		bool isExist = false;
		bool fieldQueried = false;

		string key = string.Empty;
		foreach (string scope in scopes) {
			if (key != string.Empty) {
				key += "_";
			}

			key += scope;
		}

		if (queriedFields.ContainsKey(xml.NodeName())) {
			if (queriedFields[xml.NodeName()].Contains(key)) {
				fieldQueried = true;

				isExist = dictionary[xml.NodeName()].ContainsKey(key);
			}
		} else {
			dictionary.Add(xml.NodeName(), new Dictionary<string, object>());
			queriedFields.Add(xml.NodeName(), new List<string>());
		}

		if (!fieldQueried) {
			if (scopes.Length <= 0) {
				isExist = true;
			} else {
				string[] deepScopes = new string[scopes.Length - 1];
				System.Array.Copy(scopes, 1, deepScopes, 0, deepScopes.Length);
				
				if (xml.IsNodeExist(scopes[0], deepScopes)) {
					isExist = true;
				}
			}
			
			if (isExist) {
				// A null is cached so ContainsKey reports the hit later; any Get method that finds
				// this null fails its type check and reads from the XML.
				dictionary[xml.NodeName()].Add(key, null);
			}
			
			queriedFields[xml.NodeName()].Add(key);
		}

		return isExist;
	}

	/// <summary>
	/// Empties every per-node container and then both top-level maps, so the next query for any
	/// node re-reads the XML; lists already handed out by GetList are left untouched.
	/// </summary>
	public void Clear()
	{
		foreach (Dictionary<string, object> dic in dictionary.Values) {
			dic.Clear();
		}
		dictionary.Clear();
		
		foreach (List<string> fieldList in queriedFields.Values) {
			fieldList.Clear();
		}
		queriedFields.Clear();
	}
}
