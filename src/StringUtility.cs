/*
 * Formats seconds as clock strings and drops fractions: minutes as M:SS, and hours as HH: followed
 * by the minutes form.
 */
using UnityEngine;

public class StringUtility 
{
	public static string TimeToStringMinutes( float time )
	{
		int minutes = ( (int)time / 60 );
		int seconds = ( (int)time ) % 60;
		
		string result = minutes.ToString() + ":";
		if ( seconds < 10 )
		{
			result += "0";
		}
		result += seconds.ToString();
			
		return result;
	}
	
	public static string TimeToStringHours( float time )
	{
		int hours = (int)time / (60 * 60);
		time -= hours * 60 * 60;
		
		string result = string.Empty;
		
		if ( hours < 10 )
			result += "0";
		result += hours.ToString();
		result += ":";
		
		// Pads minutes below ten: 3725 seconds gives 1 hour with 125 left, so the result is
		// 01:02:05.
		if ( time / 60 < 10 )
			result += "0";
		
		result += TimeToStringMinutes( time );
			
		return result;
	}
}
