/*
 * DateTime helpers used as extension methods: Copy gives an equal value (same ticks and kind).
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime Copy(this DateTime dateTime)
	{
		return new DateTime(dateTime.Ticks, dateTime.Kind);
	}
}
