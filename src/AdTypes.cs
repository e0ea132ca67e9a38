/// <summary>
/// Declares two enums with the same five ad slot values, each paired with a callback delegate
/// taking it.
/// </summary>
public delegate void AdmobCallback(AdmobType type);

public enum AdmobType
{
    None = 0,
    Banner = 1,
    Interstitial = 2,
    RewardedVideo = 3,
    NativeBanner = 4,
}

public delegate void GDTCallback(GDTType type);

public enum GDTType
{
    None = 0,
    Banner = 1,
    Interstitial = 2,
    RewardedVideo = 3,
    NativeBanner = 4,
}
