/*
 * Marks a class whose scene instances RecoveryManager finds for dumping and restoring.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class RecoveryClassAttribute : Attribute
{}
