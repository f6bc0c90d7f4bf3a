/*
 * Maps a Parse "Configurations" record onto typed game settings: tree toggle and density, gift
 * timer, help-request and special-offer frequencies, and an interstitial toggle. Each property
 * reads and writes through ParseObject's GetProperty/SetProperty. The string passed there must
 * match the C# property name, because the SDK turns it into the ParseFieldName value that is
 * stored. The static field holds one shared instance for other code to read.
 */
using UnityEngine;
using Parse;

[ParseClassName("Configurations")]
public class Configuration : ParseObject
{
    /// <summary>
    /// Shared settings instance; it stays null until some code assigns it.
    /// </summary>
    public static Configuration config;

    /// <summary>
    /// The Parse SDK needs a public parameterless constructor to build subclass instances when it
    /// loads records.
    /// </summary>
    public Configuration() { }

    [ParseFieldName("isTreesEnabled")]
    public bool IsTreesEnabled
    {
        get { return GetProperty<bool>("IsTreesEnabled"); }
        set { SetProperty<bool>(value, "IsTreesEnabled"); }
    }

    [ParseFieldName("treesDensity")]
    public int TreesDensity
    {
        get { return GetProperty<int>("TreesDensity"); }
        set { SetProperty<int>(value, "TreesDensity"); }
    }

    [ParseFieldName("giftsTimer")]
    public int GiftsTimer
    {
        get { return GetProperty<int>("GiftsTimer"); }
        set { SetProperty<int>(value, "GiftsTimer"); }
    }

    [ParseFieldName("askSendHelpFrequency")]
    public int AskSendHelpFrequency
    {
        get { return GetProperty<int>("AskSendHelpFrequency"); }
        set { SetProperty<int>(value, "AskSendHelpFrequency"); }
    }

    [ParseFieldName("specialOfferFrequency")]
    public int SpecialOfferFrequency
    {
        get { return GetProperty<int>("SpecialOfferFrequency"); }
        set { SetProperty<int>(value, "SpecialOfferFrequency"); }
    }

    [ParseFieldName("isInterstitialEnabled")]
    public bool IsInterstitialEnabled
    {
        get { return GetProperty<bool>("IsInterstitialEnabled"); }
        set { SetProperty<bool>(value, "IsInterstitialEnabled"); }
    }

    public override string ToString()
    {
        return string.Format("[Configuration: IsTreesEnabled={0}, TreesDensity={1}, GiftsTimer={2}, AskSendHelpFrequency={3}, SpecialOfferFrequency={4}]", 
            IsTreesEnabled, TreesDensity, GiftsTimer, AskSendHelpFrequency, SpecialOfferFrequency);
    }
}
