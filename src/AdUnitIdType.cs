/*
 * Which set of ad units the ad network serves from: the regular ones or the Obdelia event's.
 */
public enum AdUnitIdType
{
	Mopub,
	Obdelia
}
