/*
 * Checks three collection helpers: wrapped indexing, the Q().FindAll().Write chain and Map.
 */
using System.Collections.Generic;
using Xunit;

public class CollectionTests : WorldTest
{
	[Fact]
	public void GetAtWrappedIndexWrapsBelowZeroAndPastTheEnd()
	{
		var angles = new[] { 0f, 120f, 240f };
		// With length 3, -1 wraps to index 2 and -5 to index 1, while 3 goes to 0 and 8 to 2.
		Assert.Equal(240f, angles.GetAtWrappedIndex(-1));
		Assert.Equal(120f, angles.GetAtWrappedIndex(-5));
		Assert.Equal(0f, angles.GetAtWrappedIndex(3));
		Assert.Equal(240f, angles.GetAtWrappedIndex(8));
	}

	[Fact]
	public void QueryFindAllWritesItsMatchesIntoAList()
	{
		// The 99 already in the list is gone afterwards, so Write replaces the contents rather
		// than appending.
		var result = new List<int> { 99 };
		new List<int> { 1, 2, 3, 4 }.Q().FindAll(p => p % 2 == 0).Write(result);
		Assert.Equal(new[] { 2, 4 }, result);
	}

	[Fact]
	public void MapGivesANewArrayAndLeavesTheSource()
	{
		var inventory = new[] { "SHIELD", "SPEED" };
		var cleared = inventory.Map(p => null);
		Assert.Equal(new string[] { null, null }, cleared);
		Assert.Equal(new[] { "SHIELD", "SPEED" }, inventory);
	}
}
