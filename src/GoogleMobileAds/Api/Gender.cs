namespace GoogleMobileAds.Api
{
    // User Gender for ad targeting.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0 here, unlike GAGender, which has no zero member. Convert between them by
        /// name, not by cast.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
