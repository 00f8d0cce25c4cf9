/*
 * Prize contract: apply the prize, and report its name and amount.
 */
using UnityEngine;
using System;

public interface IWinnable
{
    void ApplyPrize();

    String GetName();

    int GetAmmount();
}
