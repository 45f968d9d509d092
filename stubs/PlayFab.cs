// Stand-in for the PlayFab back end's client API (namespaces PlayFab, PlayFab.ClientModels): in memory, no network.
// The title id is PLAYFAB_TITLE_ID or CARGAME; the title data is read from the key=value file that PLAYFAB_TITLE_DATA
// names, or set by a test (none is an error); each player's publisher data is kept per custom id. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab {

public static class PlayFabSettings {
	public static string TitleId = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_ID") ?? "CARGAME";
}

/// <summary>
/// Only the message is carried, while PlayFab's error also has an error code and an HTTP status.
/// </summary>
public class PlayFabError {
	public string ErrorMessage;
}

public static class PlayFabClientAPI {
	public static Dictionary<string, string> TitleData = Read(Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DATA"));
	public static Dictionary<string, Dictionary<string, UserDataRecord>> Players = new Dictionary<string, Dictionary<string, UserDataRecord>>();
	public static string LoggedInAs;

	static Dictionary<string, string> Read(string file) => file == null || !File.Exists(file) ? null
		: File.ReadLines(file).Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim());

	public static bool IsClientLoggedIn() => LoggedInAs != null;

	public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) {
		if (request.TitleId != PlayFabSettings.TitleId || string.IsNullOrEmpty(request.CustomId)
			|| (!Players.ContainsKey(request.CustomId) && !request.CreateAccount)) {
			errorCallback(new PlayFabError { ErrorMessage = "login refused" });
			return;
		}
		if (!Players.ContainsKey(request.CustomId)) Players[request.CustomId] = new Dictionary<string, UserDataRecord>();
		LoggedInAs = request.CustomId;
		resultCallback(new LoginResult());
	}

	public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback) {
		if (!IsClientLoggedIn() || TitleData == null) errorCallback(new PlayFabError { ErrorMessage = "no title data" });
		else resultCallback(new GetTitleDataResult { Data = new Dictionary<string, string>(TitleData) });
	}

	public static void GetUserPublisherData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
		if (!IsClientLoggedIn()) errorCallback(new PlayFabError { ErrorMessage = "not logged in" });
		else resultCallback(new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>(Players[LoggedInAs]) });
	}

	public static void UpdateUserPublisherData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
		if (!IsClientLoggedIn()) {
			errorCallback(new PlayFabError { ErrorMessage = "not logged in" });
			return;
		}
		foreach (var pair in request.Data) Players[LoggedInAs][pair.Key] = new UserDataRecord { Value = pair.Value };
		resultCallback(new UpdateUserDataResult());
	}
}
}

namespace PlayFab.ClientModels {
public class LoginWithCustomIDRequest { public string TitleId, CustomId; public bool CreateAccount; }
public class LoginResult { }
/// <summary>
/// These requests carry no Keys list, so both reads always return all the data. PlayFab's requests
/// can name keys and return only those.
/// </summary>
public class GetTitleDataRequest { }
public class GetTitleDataResult { public Dictionary<string, string> Data; }
public class GetUserDataRequest { }
public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
public class UserDataRecord { public string Value; }
public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
public class UpdateUserDataResult { }
}
