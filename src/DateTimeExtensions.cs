/*
<<<<<<< HEAD
 * Extension methods on DateTime: Copy gives a new value with the same ticks and kind.
=======
 * DateTime helpers used as extension methods: Copy gives an equal value (same ticks and kind).
>>>>>>> game-enums
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime Copy(this DateTime dateTime)
	{
		return new DateTime(dateTime.Ticks, dateTime.Kind);
	}
}
