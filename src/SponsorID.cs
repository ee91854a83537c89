/// <summary>
/// Sponsor identifiers valued 0 to 3, ending with an announcement entry.
/// </summary>
public enum SponsorID {
    jnt,
    oppo,
    melritec,
    announcement

}
