namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Top is 0, so an unset position means the top.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Indicates an ad should be placed at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Indicates an ad should be placed at the bottom of the screen.
        /// </summary>
        Bottom
    }

}
