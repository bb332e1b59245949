/*
 * Carries a skin purchase outcome flag and the remaining square count.
 */
using System;

[Serializable]
public class BuySkinResult
{
    public bool result;
    public int leftSquare;
}
