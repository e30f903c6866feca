/*
 * Holds the fixed identifier string for each ad network as static readonly fields, so callers can
 * pass a network name to network-specific ad settings without typing the literal. The class has
 * only these constants and no methods.
 */
using UnityEngine;

/// <summary>
/// Networks names for adnetworks specific settings.
/// </summary>
public static class Networks
{
    public static readonly string adcolony = "adcolony";
    public static readonly string admob = "admob";
    public static readonly string amazon_ads = "amazon_ads";
    public static readonly string applovin = "applovin";
    public static readonly string appnext = "appnext";
    public static readonly string avocarrot = "avocarrot";
    public static readonly string chartboost = "chartboost";
    public static readonly string facebook = "facebook";
    public static readonly string flurry = "flurry";
    public static readonly string inmobi = "inmobi";
    /// <summary>
    /// Unlike the other identifiers, this value uses a hyphen rather than an underscore, so it does
    /// not match its field name; pass the field rather than a spelling derived from the name.
    /// </summary>
    public static readonly string inner_active = "inner-active";
    public static readonly string ironsource = "ironsource";
    public static readonly string mobvista = "mobvista";
    public static readonly string mailru = "mailru";
    public static readonly string mmedia = "mmedia";
    public static readonly string mopub = "mopub";
    public static readonly string ogury = "ogury";
    public static readonly string openx = "openx";
    public static readonly string pubnative = "pubnative";
    public static readonly string smaato = "smaato";
    public static readonly string startapp = "startapp";
    public static readonly string tapjoy = "tapjoy";
    public static readonly string unity_ads = "unity_ads";
    public static readonly string vungle = "vungle";
    public static readonly string yandex = "yandex";
}
