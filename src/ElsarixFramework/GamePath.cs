using System;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Where the game finds its server and its design tables, and the pages it opens in the
	/// browser. The server and the tables are on this machine unless the environment says
	/// otherwise (GAME_SERVER_URL, GAME_TABLES).
	/// </summary>
	public static class GamePath
	{
		/// <summary>
		/// The server's answer to the connect request says which server it is.
		/// </summary>
		public enum EnumServerType
		{
			Live = 0,
			Dev = 1,
		}

		public static string ServerURL
		{
			get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080"; }
		}

		public static string TablePath
		{
			get { return Environment.GetEnvironmentVariable("GAME_TABLES") ?? Application.dataPath + "/Tables"; }
		}

		public const string MarketURL_AOS = "market://details?id=com.game.client";
		public const string FacebookURL = "https://www.facebook.com/";
		public const string ObnenixAccessTermURL = "http://policy.example/access_term.html";
		public const string ObnenixInformationAgreementURL = "http://policy.example/information_agreement.html";
		public const string ObnenixCustomerCenterURL = "http://policy.example/customer_center.html";
	}
}
