/*
 * Holds a name and a text string, both starting out empty.
 */
using System;

[Serializable]
public class LobbyChatEntry
{
	public string name = string.Empty;

	public string text = string.Empty;
}
