// Stand-in for the ad service: each call the scripts make prints "ads: <method>" and is kept in
// calls for reading. No ad is shown.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();

    public readonly List<string> calls = new List<string>();

    void call([CallerMemberName] string method = null)
    {
        Console.WriteLine("ads: " + method);
        calls.Add(method);
    }

    public void ShowInterstitial() => call();
    public void ShowAppLovin() => call();
    public void ShowApplovinStartapp() => call();
    public void ShowUnityAdmobStartapp() => call();
    public void ShowHeyzappAmobStartapp() => call();
    public void ShowUnityHeyzappapplovinStartappadmob() => call();
    public void nativeaddLarge() => call();
    public void nativeaddsmall() => call();
    public void Nativealargedestroy() => call();
    public void NativeaSmalldestroy() => call();
    public void nativeaddLargetopleft() => call();
    public void nativeaddsmallbuttonleft() => call();
    public void nativeadddestroylargeleft() => call();
    public void nativeadddestroysmallleft() => call();
    public void nativeadddestroylargeright() => call();
    public void nativesmalltopcenter() => call();
    public void nativeadddestroysmallltopcenter() => call();
    public void nativeaddLargebuttonrights() => call();
}
