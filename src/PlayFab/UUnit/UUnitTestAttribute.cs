/*
 * Marks a method as a UUnit test; it can be applied only to methods.
 */
using System;

namespace PlayFab.UUnit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UUnitTestAttribute : Attribute
    {
    }
}
