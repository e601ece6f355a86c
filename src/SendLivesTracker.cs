/*
 * Daily tracker with a 24-hour interval that asks the FetchFriendLivesState cloud call for
 * friends' lives and builds a send-lives popup for up to five friends. The returned list is
 * indexed in step with SocialConduit.friendIds, since each chosen index is mapped back through
 * that list to a social user. Indices are picked without repeats, with rerolls leaning toward
 * friends who have few lives.
 */
using UnityEngine;
using System.Collections;
using ParseModule;
using SocialModule;
using System.Collections.Generic;
using UserInterface.System;
using System;

public class SendLivesTracker : DailyPopupTracker
{
    public override TimeSpan RefreshRate
    {
        get
        {
            return new TimeSpan(24, 00, 0);
        }
    }

    public override string Name
    {
        get
        {
            return "SendLives";
        }
    }

    /// <summary>
    /// Also the lives threshold: friends with fewer than five lives are collected for the reroll
    /// bias.
    /// </summary>
    const int PeopleDisplayed = 5;

    public override void CreatePopup(Action<Popup> callback)
    {
        //Fetch the last lives player number.
        List<string> friendIds = SocialConduit.friendIds;

        //Run the fetch.
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            {"Class", "User"},
            {"Key", "facebookId" },
            {"Value", friendIds }
        };

        Server.CloudCall("FetchFriendLivesState", parameters, delegate(ServerResult<IList<int>> result)
        {
            IList<int> playersLives = result.payload;

            //+++++ Weighted Random Bias the people with small amounts of lives
            List<int> higherChance = new List<int>();
            List<int> chosenFriends = new List<int>();

            for (int i = 0; i < playersLives.Count; i++)
            {
                //Play that friend a lot if they have less lives
                if (playersLives[i] < PeopleDisplayed)
                    higherChance.Add(i);
            }

            //Random people
            for (int i = 0; i < Mathf.Min(playersLives.Count, PeopleDisplayed); i++)
            {
                // The first roll is uniform over all friends; only a repeat triggers a reroll,
                // drawn from the low-lives friends while the pick number i is below their count
                // and uniformly otherwise. For example, with 8 friends of whom 2 have few lives, a
                // repeat on the third pick (i = 2) rerolls uniformly.
                int nextPlayerIndex = UnityEngine.Random.Range(0, playersLives.Count);
                //Roll once more if the random number is already included.

                while (chosenFriends.Contains(nextPlayerIndex))
                {
                    if (i >= higherChance.Count)
                    {
                        nextPlayerIndex = UnityEngine.Random.Range(0, playersLives.Count);
                    }
                    else
                    {
                        nextPlayerIndex = higherChance[UnityEngine.Random.Range(0, higherChance.Count)];
                    }
                }

                chosenFriends.Add(nextPlayerIndex);
            }
            //++++++ 

            List<ISocialUser> chosenUsers = new List<ISocialUser>();

            for (int i = 0; i < chosenFriends.Count; i++)
            {
                // Chosen indices point into friendIds, whose ids key the friend register.
                string friendId = friendIds[chosenFriends[i]];
                chosenUsers.Add(SocialConduit.friendRegister[friendId]);
            }

            Popup newPopup = new SendLivesPopup(chosenUsers.ToArray());

            //Send popup to callback
            if (callback != null)
                callback(newPopup);
        });
    }
}
