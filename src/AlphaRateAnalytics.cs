/*
 * Uploads an alpha review as an "AlphaReviews" Parse object with the star rating, the feedback
 * text, and the gender and age group stored in PlayerPrefs, but only when the server is reachable.
 */
using System;
using System.Text;
using Parse;
using UnityEngine;

public static class AlphaRateAnalytics
{
    public static void SendAlphaFeedback(int stars, string feedback)
    {
        SendAfterConnected(
            () =>
            {
                SendFeedback(stars, feedback);
            }
         );
    }

    static void SendFeedback(int stars, string feedback)
    {
        ParseObject Review = new ParseObject("AlphaReviews");
        Review["starRating"] = stars;
        Review["feedback"] = feedback;
        Review["gender"] = PlayerPrefs.GetString("Analytics-Gender");
        Review["ageGroup"] = PlayerPrefs.GetString("Analytics-AgeGroup");
        Review.SaveAsync();
    }

    static void SendAfterConnected(Action action)
    {
        // When the server is unreachable, the action is dropped rather than queued, so that
        // feedback is lost.
        if (Reachability.IsServerReachable) action?.Invoke();
    }

}
