/// <summary>
/// Sponsor ad placements: poster, carboard and loading, valued 0 to 2.
/// </summary>
public enum SponsorAdsType {
    poster,
    carboard,
    loading

}
