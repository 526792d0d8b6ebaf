using System;

public sealed class iRandom {
	/// <summary>
	/// A new seed on every call; calls within the same tick produce the same value.
	/// </summary>
	public static Random Random(){
		return new Random( (int)DateTime.Now.Ticks ) ;
	}
	
	/// <summary>
	/// end is exclusive: Range(0, 3) returns 0, 1 or 2.
	/// </summary>
	public static int Range(int start, int end){
		return Random().Next( start, end ) ;
	}
}
