using System;
/// <summary>
/// Mainly for instantiating anonymous type inline.
/// Type inference helper method for Tuple.
/// </summary>
public struct Tuple<T1, T2> {
	
	public T1 First { get; set; }
	public T2 Second { get; set; }
}
public static class Tuple {
	
	/// <summary>
	/// Lets both type arguments be inferred from the values.
	/// </summary>
	public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second) {
		
		return new Tuple<T1, T2> { First = first, Second = second };
	}
}
