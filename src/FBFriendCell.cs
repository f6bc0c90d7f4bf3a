/*
 * Table cell for one Facebook friend, showing the photo, name and an uppercase initial as a
 * section header. Init binds the cell to a friend, shows a cached or default photo, and then loads
 * the real photo asynchronously. Its button resolves the friend to a Parse opponent in one of
 * three ways: through an invite, through an existing opponent record, or through a lookup for
 * friends who already use the app. Each successful path calls StartGame, raises OpponentSelected
 * and stores the friend id on SelectBetController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Parse;

public class FBFriendCell : TableViewCell
{
    [SerializeField] Text friendName;
    [SerializeField] Text header;
    [SerializeField] Image friendPhoto;
    [SerializeField] Button button;

    [SerializeField] Sprite deafultPhoto;

    /// <summary>
    /// Supplied by Init; StartGame uses them to show the bet screen and hide the friends list.
    /// </summary>
    Activator selectBetActivator;
    Activator fbfriendsActivator;

    [HideInInspector]
    public FbFriend _friend;

    public void Init(FbFriend friend, Activator activatorBet, Activator activatorFriend)
    {
        _friend = friend;

        selectBetActivator = activatorBet;
        fbfriendsActivator = activatorFriend;

        // Shows something at once, while the photo request below is still pending.
        friendPhoto.sprite = _friend.photo != null ? _friend.photo : deafultPhoto;
        ParseWrapper.LoadFBFriendPhoto(friend, photo =>
        {
            // Cells are reused for other rows, so the photo is only applied if this cell still
            // shows the same friend; it is always cached on the friend for later Inits.
            if (_friend == friend)
                friendPhoto.sprite = photo;
            friend.photo = photo;
        });
        friendName.text = _friend.name;

        // The header is the first character of the name, uppercased; an empty name throws here.
        header.text = _friend.name[0].ToString().ToUpper();

        // Reused cells keep their old listeners, so they are cleared before adding one; otherwise
        // a single tap would fire a handler for every earlier Init.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {
            // Finds an existing opponent whose username equals this friend's photoUrl.
            Player opponent = OpponentsManager.Instance.GetPlayerByUsername(_friend.photoUrl);

            if (!_friend.isAppUser)
            {
                if (opponent == null)
                {
                    ModalWindowManager.instance.ShowSpinner();
                    // On success, the result is cast to ParseUser and its ObjectId becomes the
                    // selected opponent; on failure, only the spinner is hidden.
                    ParseWrapper.InviteFriend(_friend.photoUrl, "password", _friend.name,delegate (object x) 
                    {
                        ModalWindowManager.instance.HideSpinner();

                        StartGame();
                        EventManager.OpponentSelected(((x as ParseUser).ObjectId));
                        SelectBetController.instance.facebookFriendId = _friend.id;
                    }, 
                    delegate(object x) 
                    {
                        ModalWindowManager.instance.HideSpinner();
                    });
                }
                else
                {
                    StartGame();
                    EventManager.OpponentSelected(opponent.ObjectId);
                    SelectBetController.instance.facebookFriendId = _friend.id;
                }
            }
            else
            {
                ModalWindowManager.instance.ShowSpinner();
                // App users are looked up by their Facebook id instead of being invited.
                ParseWrapper.GetFBFriendByUsername(_friend.id,
                    delegate(ParseUser opponentUser)
                    {
                        ModalWindowManager.instance.HideSpinner();

                        StartGame();
                        EventManager.OpponentSelected(opponentUser.ObjectId);
                        SelectBetController.instance.facebookFriendId = _friend.id;
                    },
                    delegate(object x)
                    {
                        ModalWindowManager.instance.HideSpinner();
                    }
                );
            }
        });
    }

    /// <summary>
    /// Copies this cell's current photo and name into the shared friend cell with the header
    /// "OPPONENT", and then swaps screens. It runs before OpponentSelected in every path.
    /// </summary>
    private void StartGame()
    {
        SelectBetController.instance.fbfriend.InitForFB(friendPhoto.sprite, friendName.text, "OPPONENT");
        SelectBetController.instance.fbfriend.gameObject.SetActive(true);

        selectBetActivator.SetStateWithDelay(true);
        fbfriendsActivator.SetStateWithDelay(false);
    }

    /// <summary>
    /// Sets the visuals only, with no friend binding or button handler; it is used for the shared
    /// cell shown on the bet screen.
    /// </summary>
    public void InitForFB(Sprite _photo, string _name, string _header)
    {
        friendPhoto.sprite = _photo;

        friendName.text = _name;

        header.text = _header;
    }
}
