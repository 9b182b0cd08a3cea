namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Explicit values 0 to 2 are what gets sent with an ad request.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,  // Show ads targeted to users of any gender.
        Male = 1,  // Show ads targeted to male users.
        Female = 2  // Show ads targeted to female users.
    }
}
