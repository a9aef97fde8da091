/*
 * Sends the game's HTTP requests in two steps each. First it fetches a token from /api/token for
 * the player's UID. Then it posts to the endpoint with the fields from PrepareDictionary (the
 * token, a signature derived from it, and the uid) plus fields specific to that request. Results
 * reach the caller unchanged through RaiseCallback. When no token comes back, the caller gets an
 * error Result saying "connection error" instead.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using WWWCallback = Loom.WWWCallback;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.MiniJSON;

public class HTTPClient
{
	/// <summary>The game server's address: GAME_SERVER_URL when set, else the built-in one.</summary>
	public static string ServerUrl
	{
		get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://203.0.113.10:3754"; }
	}

	public static void Register(string id, WWWCallback callback)
	{
		GetToken(id, (string token) =>
		{
			if(string.IsNullOrEmpty(token))
			{
				RaiseCallback(callback, new Result<string>(null, "connection error"));
				return;
			}

			var dict = PrepareDictionary(token, id);
			// The platform is sent as the RuntimePlatform enum name, for example "Android".
			dict.Add("platform", Application.platform.ToString());

			Loom.Download(ServerUrl + "/api/register", dict, (Result<string> result) =>
			{
				RaiseCallback(callback, result);
				return;
			});
		});
	}

	public static void Save(string payload, WWWCallback callback)
	{
		string uid = PlayerInfo.UID;

		GetToken(uid, (string token) =>
		{
			if(string.IsNullOrEmpty(token))
			{
				RaiseCallback(callback, new Result<string>(null, "connection error"));
				return;
			}

			var dict = PrepareDictionary(token, uid);
			dict.Add("payload", payload);

			Loom.Download(ServerUrl + "/api/save", dict, (Result<string> result) =>
			{
				RaiseCallback(callback, result);
				return;
			});
		});
	}

	public static void FacebookHighscores() 
	{}

	public static void SendProfile(string country, string pushToken, string accountName, string profileVersion, string facebookID, WWWCallback callback)
	{
		string uid = PlayerInfo.UID;

		GetToken(uid, (string token) =>
		{
			if(string.IsNullOrEmpty(token))
			{
				RaiseCallback(callback, new Result<string>(null, "connection error"));
				return;
			}

			var dict = PrepareDictionary(token, uid);
			// Null or empty profile fields are left out of the form rather than sent blank.
			if(!string.IsNullOrEmpty(country)) dict.Add("country", country);
			if(!string.IsNullOrEmpty(pushToken)) dict.Add("token", pushToken);
			if(!string.IsNullOrEmpty(accountName)) dict.Add("account", accountName);
			if(!string.IsNullOrEmpty(profileVersion)) dict.Add("version", profileVersion);
			if(!string.IsNullOrEmpty(facebookID)) dict.Add("facebookID", facebookID);

			Loom.Download(ServerUrl + "/api/profile", dict, (Result<string> result) =>
			{
				RaiseCallback(callback, result);
				return;
			});
		});
	}

	public static void PushHighscore(string raceId, ObscuredInt highScore, string userData, WWWCallback callback)
	{
		string uid = PlayerInfo.UID;
		// Built before the token request, so the country is the one current at call time.
		// TokenCallback later merges these keys with Add, so none may repeat "_token",
		// "_signature" or "uid".
		var dict = new Dictionary<string, string>()
		{
			{"country", DataModel.PlayerInfo.Country},
			{"highscore", highScore.ToString()},
			{"hsid", raceId},
			{"data", userData}
		};

		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/highscorePush", callback, dict);
		});
	}

	public static void LoadHighscores(WWWCallback callback)
	{
		string uid = PlayerInfo.UID;

		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/highscore", callback);
		});
	}

	public static void Ping(WWWCallback callback)
	{
		string uid = PlayerInfo.UID;

		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/ping", callback);
		});
	}

	public static void Assets(WWWCallback callback)
	{
		string filter = Application.platform.ToString();
		
		// Wraps the platform name in a JSON filter, for example {"and":["Android"]}.
		filter = "{\"and\":[\"" + filter + "\"]}";
		Debug.Log(filter);
		
		string uid = PlayerInfo.UID;

		var dict = new Dictionary<string, string>()
		{
			{ "filter", filter }
		};

		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/assets", callback, dict);
		});
	}

	public static void Load(WWWCallback callback)
	{
		string uid = PlayerInfo.UID;

		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/load", callback);
		});
	}

	public static void LoadFBHighscores(List<string> users, WWWCallback callback)
	{
		string uid = PlayerInfo.UID;
		
		// Ids are joined unquoted inside brackets: "1" and "2" give [1,2]. An empty list gives [],
		// because the trailing comma is only removed when one was added.
		var sb = new System.Text.StringBuilder("[");
		foreach(var u in users)
		{
			sb.Append(u + ",");
		}
		if(users.Count > 0) sb.Remove(sb.Length - 1, 1);
		sb.Append(']');
	
		var dict = new Dictionary<string, string>()
		{
			{ "ids", sb.ToString() }
		};
		
		GetToken(uid, (string token) =>
		{
			TokenCallback(uid, token, ServerUrl + "/api/highscoreFacebook", callback, dict);
		});
	}

	private static void TokenCallback(string uid, string token, string url, WWWCallback callback, Dictionary<string, string> options = null)
	{
		if(string.IsNullOrEmpty(token))
		{
			RaiseCallback(callback, new Result<string>(null, "connection error"));
			return;
		}

		// Options are added after the base fields; Dictionary.Add throws on a duplicate key.
		var dict = PrepareDictionary(token, uid);

		if(options != null)
		{
			foreach(var kvp in options)
			{
				dict.Add(kvp.Key, kvp.Value);
			}
		}

		Loom.Download(url, dict, (Result<string> result) =>
		{
			RaiseCallback(callback, result);
			return;
		});
	}

	private static Dictionary<string, string> PrepareDictionary(string token, string uid = null)
	{
		var dict = new Dictionary<string, string>()
		{
			{"_token", token},
			{"_signature", GetSignature(token)}
		};

		if(uid != null) dict.Add("uid", uid);
		return dict;
	}

	private static void GetToken(string uid, Action<string> callback)
	{
		GetTokenHelper(uid, (Result<string> result) =>
		{
			string token = null;

			if(!result.HasError)
			{
				var response = Json.Deserialize(result.value) as Dictionary<string, object>;
				// The token stays null after a transport error, a body that is not a JSON object,
				// or an object without "token". Callers treat null or empty as a connection
				// failure.
				if(response != null && response.ContainsKey("token")) token = (string)response["token"];		
			}

			callback(token);
		});
	}

	public static void RaiseCallback(WWWCallback callback, Result<string> result)
	{
		// A null callback is allowed; the result is then dropped.
		if(callback != null) callback(result);
	}

	private static void GetTokenHelper(string uid, WWWCallback callback)
	{
		var dict = new Dictionary<string, string>()
		{
			{"uid", uid}
		};

		// The token request itself sends only the uid, with no token or signature.
		Loom.Download(ServerUrl + "/api/token", dict, callback);	
	}

	private static string GetSignature(string token)
	{
		// The signature is the MD5Hash extension applied to the token, a colon and a fixed suffix,
		// so it is recomputed for each new token.
		return (token + ":" + "SIGNATURE_SECRET_PLACEHOLDER").MD5Hash();
	}
}
