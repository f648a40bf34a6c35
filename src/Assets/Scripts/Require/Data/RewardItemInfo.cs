/*
 * A reward entry made of a type byte, an amount and an id.
 */
using System;

public class RewardItemInfo
{
	public byte Type;

	public int Num;

	public int Id;
}
