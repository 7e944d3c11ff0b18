// Stand-in for the app store's billing: every purchase is asked for, printed and answered unpaid.
// Only the tests can switch the answer to paid.
using System;

public static class Store
{
    internal static bool paid;

    public static bool Purchase(string product)
    {
        Console.WriteLine("store: purchase " + product + (paid ? " paid" : " unpaid"));
        return paid;
    }
}
