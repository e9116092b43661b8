/// <summary>
/// Callback signatures for platform audio, purchase, ad, price lookup, test and rewarded video
/// events.
/// </summary>
public delegate void delstartAudioCallBack();
public delegate void delfinishAudioCallBack();
/// <summary>
/// The purchase result comes back as an int flag next to the purchase id.
/// </summary>
public delegate void delpurchaseCallBack(string purchaseid,int ifpurchase_success);
public delegate void delpushadshowCallBack();
public delegate void delpushadcloseCallBack();
/// <summary>
/// Price lookup returns the id, currency short name and price as strings, plus an int success flag.
/// </summary>
public delegate void delgetProductPriceCallBack(string ret_purchaseid,string currencyshortname,string productprice,int ifgetproduct_success);
public delegate void testFuncCallback(string testString);
public delegate void delnotfinshRewardedVedioCallBack(string vediotag);
public delegate void delfinshRewardedVedioCallBack(string vediotag);
