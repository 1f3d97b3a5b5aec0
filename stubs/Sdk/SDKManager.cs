// Stand-in for the billing, analytics and sign-in SDK: every payment answers unpaid unless a test's own call says otherwise; no sign-in.
using SoulEngine;
using UnityEngine;

public class SDKManager : Singleton<SDKManager>
{
    bool _paid;

    public bool HasUserId => false;
    public string UserId => string.Empty;

    /// <summary> Stand-in only, for a test's own call: the answer that payments get. </summary>
    internal void SetPaidForTest(bool paid)
    {
        _paid = paid;
    }

    public void EventID(int eventId)
    {
        Debug.Log("Analytics event " + eventId);
    }

    public void EventResult(string level, string rank)
    {
        Debug.Log($"Analytics result: level {level}, rank {rank}");
    }

    /// <summary> Answers with "Pay"(paid, productId). </summary>
    public void Pay(string productId, string productName, string price, string extra)
    {
        Debug.Log($"Pay {productId} ({productName}, {price}): " + (_paid ? "paid" : "unpaid"));
        EventControl.Dispatch<bool, string>(this, "Pay", _paid, productId);
    }
}
