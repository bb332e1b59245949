/*
 * Carries the fatigue count after an update along with a success flag.
 */
using System;

[Serializable]
public class FatigueUpdateResult
{
    public int fatigueNum;
    public bool result;
}
