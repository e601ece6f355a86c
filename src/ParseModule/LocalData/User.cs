/*
 * Serializable root of a player's local data: identity strings, a modification time, and the
 * nested Social, GameState, Wallet and Support objects. Each setter except ModifiedAt adds one to
 * the User's own Changes. FetchChangesCount totals that with the counters of the four nested
 * objects, and ResetChangesCount zeroes all five. Populate fills everything from a ServerData.User
 * by calling Populate on each nested object, so those objects must already exist.
 */
using UnityEngine;
using System;

namespace ParseModule.LocalData
{
	[Serializable]
	public class User
	{
		[SerializeField]
		private string _username;
		[SerializeField]
		private string _email;
		[SerializeField]
		private string _socialNetworkId;
		[SerializeField]
		private string _gameServiceId;
		[SerializeField]
		private DateTime _modeifiedAt;
		[SerializeField]
		private Social _social;
		[SerializeField]
		private GameState _gameState;
		[SerializeField]
		private Wallet _wallet;
		[SerializeField]
		private Support _support;

		[SerializeField]
		private int _changes;

		public User()
		{ }

		public string Username
		{
			get { return _username; }
			set
			{
				Changes++;
				_username = value;
			}
		}

		/// <summary>
		/// Computed on each read by passing Username to UserController.DerivePassword; it is not
		/// stored or serialised here.
		/// </summary>
		public string Password { get { return UserController.DerivePassword(Username); } }

		public string Email
		{
			get { return _email; }
			set
			{
				Changes++;
				_email = value;
			}
		}
		
		public string SocialNetworkId
		{
			get { return _socialNetworkId; }
			set
			{
				Changes++;
				_socialNetworkId = value;
			}
		}

		public string GameServiceId
		{
			get { return _gameServiceId; }
			set
			{
				Changes++;
				_gameServiceId = value;
			}
		}

		/// <summary>
		/// The only setter here that leaves Changes alone.
		/// </summary>
		public DateTime ModifiedAt
		{
			get { return _modeifiedAt; }
			set
			{
				_modeifiedAt = value;
			}
		}

		public Social Social
		{
			get { return _social; }
			set
			{
				Changes++;
				_social = value;
			}
		}
		
		public GameState GameState
		{
			get { return _gameState; }
			set
			{
				Changes++;
				_gameState = value;
			}
		}
		
		public Wallet Wallet
		{
			get { return _wallet; }
			set
			{
				Changes++;
				_wallet = value;
			}
		}

		public Support Support
		{
			get { return _support; }
			set
			{
				Changes++;
				_support = value;
			}
		}

		/// <summary>
		/// Private, so outside code sees only the combined total through FetchChangesCount and
		/// clears it only through ResetChangesCount.
		/// </summary>
		private int Changes
		{
			get
			{
				return _changes;
			}
			set
			{
				_changes = value;
			}
		}

		/// <summary>
		/// Adds the User's count to those of Social, GameState, Support and Wallet, so all four
		/// must be non-null. For example, right after a Populate on zeroed counts, User gives 8,
		/// Social 1, GameState 13 and Support 4, which is 26 plus whatever Wallet counted.
		/// </summary>
		public int FetchChangesCount()
		{
			return Changes + Social.Changes + GameState.Changes + Support.Changes + Wallet.Changes;
		}

		public void ResetChangesCount()
		{
			Changes = 0;
			Social.Changes = 0;
			GameState.Changes = 0;
			Support.Changes = 0;
			Wallet.Changes = 0;
		}

		/// <summary>
		/// Populates each nested object in place and assigns it back through its counting setter.
		/// Together with the four identity setters, that adds 8 to this User's count. Username and
		/// Email are taken as given, while a null SocialNetworkId or GameServiceId becomes
		/// string.Empty.
		/// </summary>
		public User Populate(ParseModule.ServerData.User serverUser)
		{
			Username = serverUser.Username;
			Email = serverUser.Email;
			SocialNetworkId = serverUser.SocialNetworkId ?? string.Empty;
			GameServiceId = serverUser.GameServiceId ?? string.Empty;
			Social = Social.Populate(serverUser.Social);
			Wallet = Wallet.Populate(serverUser.Wallet);
			GameState = GameState.Populate(serverUser.GameState);
			Support = Support.Populate(serverUser.Support);
			return this;
		}
	}
}
