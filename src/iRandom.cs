using System;

public sealed class iRandom {
	private static Random s_Random = new Random( (int)DateTime.Now.Ticks ) ;

	/// <summary>
	/// One generator, seeded once, so calls in quick succession differ.
	/// </summary>
	public static Random Random(){
		return s_Random ;
	}
	
	/// <summary>
	/// end is exclusive: Range(0, 3) returns 0, 1 or 2.
	/// </summary>
	public static int Range(int start, int end){
		return Random().Next( start, end ) ;
	}
}
