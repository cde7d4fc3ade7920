/*
 * Serializable shape of RoomMaster.json: paid item sets, free ids, reward sample ids and reward
 * sets.
 */
using System;
using UnityEngine;

#pragma warning disable
[Serializable]
public class RoomMaster {
	public CollectionSet[] Paids;
	public string[] Free;
	public string[] RewardsSample;
	public CollectionSet[] Rewards;
}
#pragma warning restore
