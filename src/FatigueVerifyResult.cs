/*
 * Carries whether a fatigue check passed and the current fatigue count.
 */
using System;

[Serializable]
public class FatigueVerifyResult
{
    public bool pass;
    public int fatigueNum;
}
