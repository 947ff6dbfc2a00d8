/// <summary>
/// Pairs an ad zone id string with its ad type; the constructor stores both unchanged.
/// </summary>
public class AdZoneIdType {
    public string zoneId;
    public EAdsType adType;

    public AdZoneIdType(string zoneId, EAdsType adType) {
        this.zoneId = zoneId;
        this.adType = adType;
    }
}
