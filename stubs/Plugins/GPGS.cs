// Stand-in for the Google Play Games services plugin: sign-in works locally, scores are kept
// per leaderboard (the best one), and the leaderboards are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPGS {

	public static readonly GPGS Instance = new GPGS();

	public Action<bool> loginDelegate;

	private bool authenticated;
	private Dictionary<string, long> scores = new Dictionary<string, long>();

	public void Authenticate() {
		authenticated = true;
		if (loginDelegate != null) loginDelegate(true);
	}

	public bool IsUserAuthenticated() {
		return authenticated;
	}

	// Options only refreshes its label and saved sign-in through loginDelegate.
	public void SignOut() {
		authenticated = false;
		if (loginDelegate != null) loginDelegate(false);
	}

	public void ReportScore(string leaderboardId, long score) {
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best) scores[leaderboardId] = score;
	}

	public void ShowLeaderboards() {
		Engine.Print("Leaderboards:");
		foreach (KeyValuePair<string, long> board in scores) {
			Engine.Print("  " + board.Key + ": " + board.Value);
		}
	}
}
