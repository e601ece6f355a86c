using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	/// <summary>
	/// Serializable record of a player's referrals sent and accepted, plus a sign-up bonus value.
	/// </summary>
	[Serializable]
	public class Social
	{
		[SerializeField]
		private List<string> _referralsSent;
		[SerializeField]
		private List<string> _referralsAccepted;
		[SerializeField]
		private int _facebookSignUpBonus;

		[SerializeField]
		private int _changes;

		public Social()
		{}
		
		/// <summary>
		/// Replacing either referral list does not touch Changes, so only FacebookSignUpBonus
		/// writes are counted for User.FetchChangesCount.
		/// </summary>
		public List<string> ReferralsSent
		{
			get { return _referralsSent; }
			set
			{
				_referralsSent = value;
			}
		}
		
		public List<string> ReferralsAccepted
		{
			get { return _referralsAccepted; }
			set { _referralsAccepted = value; }
		}

		public int FacebookSignUpBonus
		{
			get { return _facebookSignUpBonus; }
			set
			{
				Changes++;
				_facebookSignUpBonus = value;
			}
		}

		public int Changes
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
		/// Copies both referral lists into new lists, turning null into empty, and then sets the
		/// bonus. Only the bonus setter counts, so each call adds 1 to Changes.
		/// </summary>
		public Social Populate(ServerData.Social serverSocial)
		{
			ReferralsSent = (serverSocial.ReferralsSent != null) ? new List<string>(serverSocial.ReferralsSent) : new List<string>();
			ReferralsAccepted = (serverSocial.ReferralsAccepted != null) ? new List<string>(serverSocial.ReferralsAccepted) : new List<string>();
			FacebookSignUpBonus = serverSocial.FacebookSignUpBonus;
			return this;
		}
	}
}
