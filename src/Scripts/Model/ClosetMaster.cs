/*
 * Serializable closet data: the master lists of paid and reward collections and free ids, plus the
 * player's saved unlocks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ClosetMaster
{
    //  Paid Collections
    public CollectionSet[] Paids;

    public CollectionSet[] Rewards;

    // this has no collections
    public string[] Free;

    public string[] RewardsSample;
}

[Serializable]
public class UserCloset
{
    public List<string> UnlockedRewards = new List<string>();
    public List<string> PurchasedList = new List<string>();
    /// <summary>
    /// Starts at two avatar slots for a new closet.
    /// </summary>
    public int MaxAvatarSlot = 2;
}
