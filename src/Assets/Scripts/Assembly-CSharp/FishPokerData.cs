/*
 * Holds one fish-poker result: hand type id, rate, money and awarded items.
 */
using System.Collections.Generic;

public class FishPokerData
{
	public int TypeId;

	public int Rate;

	public int Money;

	public List<Item> Awards;
}
