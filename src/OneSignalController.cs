/*
 * Sets up OneSignal push notifications, sends notifications to other players' devices and reacts
 * when one is opened. Start publishes SendNotificationAction, which the static gift helpers invoke
 * after looking up the receiver's stored oneSignalId, and it stores this device's own OneSignal
 * user id on the current player. Opening a notification reads notificationType from its data: Game
 * notifications open the named game, and any other type opens the gifts tab. The static helpers
 * need Start to have run first, because the action is only assigned there.
 */
using System.Collections;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using Parse;
using UnityEngine;
using UnityEngine.Events;

public class OneSignalController : MonoBehaviour
{
    private string extraMessage;

	public static UnityAction<string, string, Game, NotificationType> SendNotificationAction;

    IEnumerator Start()
    {
		SendNotificationAction = delegate(string message, string receiver, Game game, NotificationType ntype) {
			Debug.Log ("Send notification " + message);
  			SendNotification(message, receiver, game, ntype);
		};

        extraMessage = null;

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
          .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
          .HandleNotificationOpened(HandleNotificationOpened)
          .EndInit();

		// Waits one frame after init before asking for ids; the user id goes into OneSignalId,
		// whose setter saves the player so other players can address this device.
		yield return null;
		OneSignal.IdsAvailable((userId, pushToken) => {
			extraMessage = "UserID:\n" + userId + "\n\nPushToken:\n" + pushToken;
			Debug.Log(extraMessage);
			Player.GetCurrentPlayer().OneSignalId = userId;

		});
    }
		
    void SendNotification(string message, string receiver, Game game, NotificationType ntype)
    {
        extraMessage = "Waiting to get a OneSignal userId. Uncomment OneSignal.SetLogLevel in the Start method if it hangs here to debug the issue.";

        // NOTE: userId != PlayerId or UserId from Google or Facebook, etc.
        OneSignal.IdsAvailable((userId, pushToken) => {
            // Posting needs this device to have a push token; otherwise only the error text is
            // logged.
            if (pushToken != null)
            {
                var notification = new Dictionary<string, object>();

                notification["contents"] = new Dictionary<string, string>() { { "en", message } };

                // Use 'include_player_ids' to send to a specific device by it's OneSignal userId.
				notification["include_player_ids"] = new List<string>() { receiver };

				// Daily bonus notifications are scheduled 86399 seconds ahead, one second short of
				// 24 hours; every other type goes out after one second.
				float delaySeconds = (ntype == NotificationType.DailyBonus) ? 60*60*24-1 : 1;
				// The "U" format writes the full date and time in UTC, which is the value given to
				// send_after.
				notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddSeconds(delaySeconds).ToString("U");

                var data = new Dictionary<string, string>();
				data.Add ("notificationType", ntype.ToString ());
				// Only Game notifications carry a gameID, which HandleNotificationOpened reads
				// back to open that game.
				if (ntype == NotificationType.Game) {
					data.Add ("gameID", game.ObjectId);
				}

                notification["data"] = data;
                extraMessage = "Posting test notification now.";

                OneSignal.PostNotification(notification, (responseSuccess) => {
                    extraMessage = "Notification posted successful! Delayed by about 1 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + Json.Serialize(responseSuccess);
                }, (responseFailure) => {
                    extraMessage = "Notification failed to post:\n" + Json.Serialize(responseFailure);
                    Debug.Log(extraMessage);
                });
            }
            else
                extraMessage = "ERROR: Device is not registered.";
            Debug.Log(extraMessage);
        });
    }

    public static void SetSubscriptionState(bool isOn)
    {
        // Makes the device stop receiving notifications if set to false so the user does not need to disable notifications on the device.
        OneSignal.SetSubscription(isOn);
        PlayerPrefs.SetInt("SubscriptionEnabled", isOn ? 1 : 0);
    }

    public static bool GetSubscriptionState()
    {
        // A missing key defaults to 1, so the subscription counts as on until SetSubscriptionState
        // stores 0.
        return PlayerPrefs.GetInt("SubscriptionEnabled", 1) == 1;
    }

    // Gets called when the user opens the notification or presses a button when OneSignal initializes.
    private void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
		// Notifications with an empty notificationType are ignored.
		if (string.IsNullOrEmpty (result.notification.payload.additionalData ["notificationType"].ToString ()))
			return;

		if (result.notification.payload.additionalData ["notificationType"].ToString () == NotificationType.Game.ToString()) {
			Debug.Log ("Try to open " + result.notification.payload.additionalData ["gameID"].ToString ());
			StartCoroutine (OpenGame (result.notification.payload.additionalData ["gameID"].ToString ()));

		} else {
			StartCoroutine (OpenGifts());
		}
        return;
    }
    private IEnumerator OpenGame(string gameId)
    {
        // Waits until scene "2" is active, then a short extra delay, before selecting the game and
        // loading scene "4".
        while (SceneLoader.GetActiveScene() != "2")
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        Singleton<GamesManager>.Instance.SetSelectGame(Singleton<GamesManager>.Instance.GetGameWithId(gameId));
        SceneLoader.SLoadScene("4");
    }

	public static void SendSentGiftNotification(string id)
	{
		// The error callback is empty, so a failed lookup sends nothing.
		ParseWrapper.GetFBFriendByUsername(id, delegate(ParseUser arg0) {
			// The receiver is the friend's stored oneSignalId; game is null because gift
			// notifications carry no gameID.
			SendNotificationAction.Invoke("Wizarding Wow!\n" + Player.GetCurrentPlayer().DisplayedName + " has sent you a Gift!", arg0["oneSignalId"].ToString(), null, NotificationType.Gift);
		}, delegate (object arg0) {
		});
	}

	public static void SendAskGiftNotification(string id)
	{
		ParseWrapper.GetFBFriendByUsername(id, delegate(ParseUser arg0) {
			SendNotificationAction.Invoke(Player.GetCurrentPlayer().DisplayedName + " has asked for help!\nSend them a Gift now?", arg0["oneSignalId"].ToString(), null, NotificationType.Gift);
		}, delegate (object arg0) {
		});
	}

	private IEnumerator OpenGifts()
	{
		while (SceneLoader.GetActiveScene() != "2")
		{
			yield return null;
		}

		// Waits three seconds after scene "2" becomes active, then disables the active tab and
		// turns on the "gifts" activator with its delay.
		yield return new WaitForSeconds(3);

		ActivatorsController ac = FindObjectOfType<ActivatorsController> ();
		ac.DisableActiveTab ();
		ac.GetActivatorWithName ("gifts").SetStateWithDelay (true);

	}
}
