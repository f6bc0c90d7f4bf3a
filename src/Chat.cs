/*
 * Declares the Parse-backed chat record, which keeps its whole message list as one JSON string and
 * has an initial date and an enabled flag. Each change saves at once without waiting for the save
 * to finish.
 */
using UnityEngine;
using System;
using Parse;

[ParseClassName("Chat")]
public class Chat : ParseObject
{
    [ParseFieldName("messages")]
    public ChatData ChatData
    {
        // Each read deserializes the stored string anew, so editing the returned object alone
        // never changes the record.
        get { return JsonUtility.FromJson<ChatData> (GetProperty<string> ("ChatData")); }
        set { SetProperty<string> (JsonUtility.ToJson(value), "ChatData"); }
    }

    [ParseFieldName("initialDate")]
    public DateTime InitialDate
    {
        get { return GetProperty<DateTime>("InitialDate"); }
        set { SetProperty<DateTime>(value, "InitialDate"); }
    }

	[ParseFieldName("isEnabled")]
	public bool IsEnabled
	{
        get { return GetProperty<bool>("IsEnabled"); }
		set { SetProperty<bool>(value, "IsEnabled"); }
	}

	/// <summary>
	/// Reads, appends and writes the data back so that the new JSON string is stored before the
	/// save starts.
	/// </summary>
	public void AddMessage(Message msg){
		ChatData data = ChatData;
		data.messages.Add (msg);
		ChatData = data;
		this.SaveAsync ();
	}

	public void UpdateInitialDate(){
		// Replaces the date with the value from ParseDate.GetDate and saves it right away.
		InitialDate = ParseDate.GetDate ();
		this.SaveAsync ();
	}
}
