/*
 * Extension methods on DateTime: Copy gives a new value with the same ticks and kind.
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime Copy(this DateTime dateTime)
	{
		return new DateTime(dateTime.Ticks, dateTime.Kind);
	}
}
