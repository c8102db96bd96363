/*
 * Content item that also carries RestrictedHelmetEntry values for regional restrictions.
 */
using Utils;

public class HelmetData : ContentItem
{
    public RestrictedHelmetEntry[] _regionalRestrictions;
}
