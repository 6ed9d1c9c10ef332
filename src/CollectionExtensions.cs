using System;
using System.Collections.Generic;
using Hello.Collections;

/// <summary>
/// List-style helpers on arrays, and Q() to query any list through a pooled HelloQueryItem.
/// </summary>
public static class CollectionExtensions
{
	public static void ForEach<T>(this T[] pSelf, Action<T> pAction)
	{
		Array.ForEach(pSelf, pAction);
	}

	public static void ForEach<T>(this T[] pSelf, Action<T, int> pAction)
	{
		for (int i = 0; i < pSelf.Length; i++) pAction(pSelf[i], i);
	}

	public static T Find<T>(this T[] pSelf, Predicate<T> pMatch)
	{
		return Array.Find(pSelf, pMatch);
	}

	public static T[] FindAll<T>(this T[] pSelf, Predicate<T> pMatch)
	{
		return Array.FindAll(pSelf, pMatch);
	}

	public static int IndexOf<T>(this T[] pSelf, Predicate<T> pMatch)
	{
		return Array.FindIndex(pSelf, pMatch);
	}

	public static int Count<T>(this T[] pSelf, Predicate<T> pMatch)
	{
		return Array.FindAll(pSelf, pMatch).Length;
	}

	/// <summary>
	/// A new array; the source keeps its entries.
	/// </summary>
	public static T[] Map<T>(this T[] pSelf, Func<T, T> pFunc)
	{
		return Array.ConvertAll(pSelf, new Converter<T, T>(pFunc));
	}

	public static T GetRandom<T>(this T[] pSelf)
	{
		return pSelf[UnityEngine.Random.Range(0, pSelf.Length)];
	}

	/// <summary>
	/// Wraps both ways: -1 is the last element, Length the first.
	/// </summary>
	public static T GetAtWrappedIndex<T>(this T[] pSelf, int pIndex)
	{
		int n = pSelf.Length;
		return pSelf[(pIndex % n + n) % n];
	}

	public static HelloQueryItem<T> Q<T>(this IList<T> pSelf)
	{
		return HelloQueryItem<T>.Fetch<T>(pSelf);
	}
}
