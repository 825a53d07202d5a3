/*
 * Marks a field or property whose value RecoveryManager saves and restores.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class RecoveryVariableAttribute : Attribute
{}
