/*
 * Wraps serialized progress with a format version that is compared when cloud conflicts are
 * resolved.
 */
using System;

public class SaveData
{
	public int Version = 1;

	public string Data = string.Empty;
}
