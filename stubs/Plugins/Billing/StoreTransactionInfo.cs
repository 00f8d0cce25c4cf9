// Stand-in for the store plug-in's record of a completed purchase.
public class StoreTransactionInfo
{
    public string productIdentifier;
}
