/*
 * Checks TJSON, which parses a JSON string or wraps a dictionary, reads values through typed
 * getters and writes them back as one-line JSON. Nested objects come back as TJSON values, alone
 * or in lists. The getters return 0, false, null or a default date when a key is missing or holds
 * another type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// TJSON, the game's JSON wrapper.
public class DataJsonTests : GameTest
{
	/// <summary>
	/// The keys are in the order the serialiser writes them, so a parse and write round trip
	/// compares equal as text.
	/// </summary>
	const string Saved = "{\"name\":\"Bobo\",\"level\":12,\"time\":31.5,\"done\":true,\"ids\":[\"a\",\"b\"],\"nested\":{\"x\":3},\"items\":[{\"k\":1},{\"k\":2}]}";

	[Fact]
	public void AStringReadsThroughTypedGettersAndSerialisesBackToTheSameJson()
	{
		TJSON json = new TJSON(Saved);

		Assert.Equal("Bobo", json.GetString("name"));
		Assert.Equal(12, json.GetInt("level"));
		Assert.Equal(12L, json.GetLong("level"));
		Assert.Equal(31.5f, json.GetFloat("time"));
		Assert.True(json.GetBool("done"));
		Assert.Equal(new List<string> { "a", "b" }, json.GetList<string>("ids"));
		Assert.Equal(3, json.GetTJSON("nested").GetInt("x"));
		Assert.Equal(3, ((TJSON)json.Get("nested")).GetInt("x"));
		List<TJSON> items = json.GetList<TJSON>("items");
		Assert.Equal(2, items[1].GetInt("k"));
		Assert.Equal(Saved, json.GetJSONinSingleString());
		Assert.Equal(Saved, json.ToString());
	}

	[Fact]
	public void ADictionaryWithNestedTJSONValuesSerialisesAsPlainJson()
	{
		TJSON inner = new TJSON();
		inner.Add("x", 3);
		TJSON json = new TJSON(new Dictionary<string, object> { { "name", "Bobo" } });
		json.Add("nested", inner);
		json.Add("items", new List<TJSON> { inner, inner });
		// A TJSON value, a list of them and an array of them are all written as plain nested
		// objects, with no wrapper.
		json.Add("array", new TJSON[] { inner });

		string text = json.GetJSONinSingleString();

		Assert.Equal("{\"name\":\"Bobo\",\"nested\":{\"x\":3},\"items\":[{\"x\":3},{\"x\":3}],\"array\":[{\"x\":3}]}", text);
		TJSON back = new TJSON(text);
		Assert.Equal(3, back.GetList<TJSON>("items")[0].GetInt("x"));
		// Adding a key that is already present throws ArgumentException.
		Assert.Throws<ArgumentException>(() => json.Add("name", "again"));
	}

	[Fact]
	public void MissingOrMistypedValuesGiveTheDefaults()
	{
		TJSON json = new TJSON("{\"text\":\"abc\",\"half\":2.5,\"number\":7,\"when\":\"not a date\"}");

		Assert.Equal(0, json.GetInt("missing"));
		Assert.Equal(0, json.GetInt("text"));
		// 2.5 is not narrowed to an int, so a mistyped value gives 0.
		Assert.Equal(0, json.GetInt("half"));
		Assert.Equal(0L, json.GetLong("text"));
		Assert.Equal(0f, json.GetFloat("text"));
		Assert.False(json.GetBool("number"));
		Assert.Null(json.GetString("number"));
		Assert.Null(json.GetString("missing"));
		Assert.Null(json.GetTJSON("number"));
		Assert.Null(json.GetList("number"));
		Assert.Null(json.GetList<string>("missing"));
		Assert.Equal(new DateTime(), json.GetDateTime("when"));
		// The generic Get logs an InvalidCastException and returns the default value instead of
		// throwing.
		Assert.Equal(0, json.Get<int>("text"));
		Assert.Contains(logged, l => l.Contains("InvalidCastException"));
		Assert.Equal(7, json.GetInt("number"));
	}

	[Fact]
	public void AQuotedObjectIsUnwrappedAndNonObjectsLeaveNoContent()
	{
		// A JSON string whose content is an object is parsed again as that object. An array or
		// text that is not JSON leaves the dictionary null.
		Assert.Equal(1, new TJSON("\"{\\\"a\\\":1}\"").GetInt("a"));
		Assert.Null(new TJSON("[1,2]").GetDictionary());
		Assert.Null(new TJSON("not json").GetDictionary());
	}
}
