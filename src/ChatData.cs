/*
 * Declares the serializable message records that Chat keeps as one JSON string.
 */
using System.Collections.Generic;

[System.Serializable]
public class Message{
	public int playerIndex;
	public double time;
	public string text;
}

[System.Serializable]
public class ChatData {
	public List<Message> messages;
}
