using System;

/// <summary>
/// Exculde a variable from being saved in player prefs during serializaiton. Filled with default values upon deserialization.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public sealed class DontSaveAttribute : Attribute {}
