/*
 * Wraps a string-keyed dictionary as a JSON object, using MiniJSON to parse text and serialize it
 * back. Nested objects are stored as plain dictionaries so Serialize can write them, and are
 * wrapped back into TJSON when read; the wrapper shares that dictionary rather than copying it, so
 * changes through it reach the parent. The typed getters all go through Get and fall back to a
 * default value with a logged warning when the key is absent or the value doesn't convert.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using LORNEREX;
using MiniJSON;

#region PROTOTYPE

public class TJSON
{
	private Dictionary<string, object> content;
	
	public TJSON ()
	{
		content = new Dictionary<string, object>();
	}
	
	/// <summary>
	/// Keeps the given dictionary itself, so later edits on either side are seen by both.
	/// </summary>
	public TJSON (Dictionary<string, object> contentAsDictionary)
	{
		content = contentAsDictionary;
	}
	
	public TJSON (string jsonInSingleString)
	{
		// A whole object delivered as a quoted, escaped string, such as "{\"a\":1}" inside outer
		// quotes, is unwrapped to {"a":1} before parsing.
		if(jsonInSingleString.StartsWith("\"{") && jsonInSingleString.EndsWith("}\""))
		{
			// using this regex gets rids of escaping double quotes
			jsonInSingleString = Regex.Unescape(jsonInSingleString.Substring(1,jsonInSingleString.Length-2));
		}
		object temp = Json.Deserialize(jsonInSingleString);
		// Only a top-level object is accepted; an array or a scalar is logged as an error and
		// content is left unassigned.
		if(temp != null && temp is Dictionary<string,object>)
		{
			content = (Dictionary<string,object>)temp;
		}
		else
		{
			LORNEREX.Debug.LogError("TJSON(string): Parameter wasn't JSON as expected");
		}
	}
	
	public override string ToString ()
	{
		return GetJSONinSingleString();
	}
	
	public void Add(string key, object val)
	{
		// Nested TJSON values, and lists or arrays of them, are stored as dictionaries that
		// Json.Serialize can write. Dictionary.Add throws on a duplicate key.
		if(val is TJSON)
		{
			content.Add(key,((TJSON)val).GetDictionary());
		}
		else if(val is List<TJSON>)
		{
			List<TJSON> contentList = (List<TJSON>)val;
			List<Dictionary<string,object>> tempList = new List<Dictionary<string, object>>();
			foreach(TJSON c in contentList)
			{
				tempList.Add(c.GetDictionary());
			}
			content.Add(key,tempList);
		}
		else if(val is TJSON[])
		{
			TJSON[] contentList = (TJSON[])val;
			List<Dictionary<string,object>> tempList = new List<Dictionary<string, object>>();
			foreach(TJSON c in contentList)
			{
				tempList.Add(c.GetDictionary());
			}
			content.Add (key, tempList);
		}
		else if(val != null && val.GetType().IsGenericType && val.GetType().FullName.ToLower().Contains("parse"))
		{
			// The JSON lib doesn't properly handle Parse framework's custom Generic types,
			// so such values have to be converted from IList<type> into IList before adding.
			throw new System.Exception("Generic types from Parse don't serialize correctly. Convert to non-generic (IList<type> => IList) before adding.");
		}
		else
		{
			content.Add(key,val);
		}
	}
	
	public bool ContainsKey(string key)
	{
		return content.ContainsKey(key);
	}

	public object Get(string key)
	{
		object obj = null;
		// A key that holds null returns null with no warning; only a missing key logs.
		if(content.TryGetValue(key, out obj))
		{
			if(obj is Dictionary<string,object>) //if returned JSON object, turn into TJSON object
			{
				// The new TJSON wraps the same nested dictionary, so edits through it change this
				// object.
				return new TJSON((Dictionary<string,object>)obj);
			}
			else
				return obj;
		}
		else
		{
			LORNEREX.Debug.LogWarning("TJSON.Get(\""+key+"\"): Key doesn't exist");
			return null;
		}
	}
	
	public TJSON GetTJSON(string key)
	{
		object obj = Get(key);
		if(obj != null) 
		{
			if(obj is TJSON)
				return (TJSON)obj;
			else if(obj is Dictionary<string,object>)
				return new TJSON((Dictionary<string,object>)obj);
			else
				LORNEREX.Debug.LogWarning("TJSON.GetTJSON(\""+key+"\"): Key isn't TJSON as expected");
		}
		return null;
	}
	
	public int GetInt(string key)
	{
		object obj = Get(key);
		if(obj != null)
		{
			int returnedInt;
			// Conversion goes through ToString, so a stored number and a numeric string both work;
			// a value of 5.5 fails here, logs a warning and gives 0.
			if(int.TryParse(obj.ToString(), out returnedInt))
			{
				return returnedInt;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetInt(\""+key+"\"): Key isn't int as expected");
		}
		return 0;
	}
	
	public long GetLong(string key)
	{
		object obj = Get(key);
		if(obj != null)
		{
			long returnedLong;
			if(long.TryParse(obj.ToString(), out returnedLong))
			{
				return returnedLong;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetLong(\""+key+"\"): Key isn't long as expected");
		}
		return 0L;
	}
	
	public float GetFloat(string key)
	{
		object obj = Get(key);
		if(obj != null)
		{
			float returnedFloat;
			if(float.TryParse(obj.ToString(), out returnedFloat))
			{
				return returnedFloat;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetFloat(\""+key+"\"): Key isn't float as expected");
		}
		return 0f;
	}
	
	public bool GetBool(string key)
	{
		object obj = Get(key);
		if(obj != null)
		{
			bool returnedBool;
			if(bool.TryParse(obj.ToString(), out returnedBool))
			{
				return returnedBool;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetBool(\""+key+"\"): Key isn't bool as expected");
		}
		return false;
	}
	
	public string GetString(string key)
	{
		object obj = Get(key);
		if(obj!=null)
		{
			// No conversion is done: a stored number is not turned into a string and yields null.
			if(obj is string)
			{
				return (string)obj;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetString(\""+key+"\"): Key isn't string as expected");
		}
		return null;
	}
	
	public DateTime GetDateTime(string key)
	{
		object obj = Get(key);
		if(obj!=null)
		{
			DateTime returnedDateTime;
			if(DateTime.TryParse(obj.ToString(), out returnedDateTime))
			{
				return returnedDateTime;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetDateTime(\"" + key + "\"): Key isn't DateTime as expected");
		}
		// new DateTime() is DateTime.MinValue, returned for a missing or unparseable value.
		return new DateTime();
	}

	public List<object> GetList(string key)
	{
		object obj = Get(key);
		if(obj != null)
		{
			if(obj is List<object>)
			{
				// Go through returned List and deserialize objects into Dictionary<string,object>
				// into TJSON
				List<object> returnList = new List<object>();
				// Builds a new list, wrapping each object element in TJSON and keeping other
				// elements as they are.
				foreach(object o in (List<object>)obj)
				{
					if(o is Dictionary<string,object>)
					{
						returnList.Add(new TJSON((Dictionary<string,object>)o));
					}
					else
					{
						returnList.Add(o);
					}
				}

				return returnList;
			}
			else
				LORNEREX.Debug.LogWarning("TJSON.GetList(\""+key+"\"): Key isn't List as expected. Type:"+obj.GetType());
		}
		return null;
	}
	
	public List<T> GetList<T>(string key)
	{
		List<object> readList = GetList(key);
		if(readList != null)
		{
			// Fill converted T list with our object values
			List<T> convertedList = new List<T>();
			foreach(object o in readList)
			{
				// This is a direct cast, so each element must already be a T: a boxed long won't
				// cast to int and throws here.
				convertedList.Add((T)o);
			}
			return convertedList;
		}

		return null;
	}

	public T Get<T>(string key)
	{
		T retVal = default(T);
		try
		{
			// Object values come back as TJSON, so asking for Dictionary<string,object> fails the
			// cast, logs and returns default(T).
			retVal = (T)Get(key);
		}
		catch(Exception e)
		{
			LORNEREX.Debug.LogError("Type error. Can't cast '"+key+"' to '"+typeof(T).Name+"'");
			UnityEngine.Debug.LogException(e);
		}
		return retVal;
	}
	
	public string GetJSONinSingleString()
	{
		// Reflects the current contents, including anything added since construction.
		return Json.Serialize(content);
	}
	
	public Dictionary<string,object>.KeyCollection Keys()
	{
		return content.Keys;
	}
	
	public Dictionary<string,object> GetDictionary()
	{
		// Returns the live dictionary, not a copy.
		return content;
	}
}

#endregion
