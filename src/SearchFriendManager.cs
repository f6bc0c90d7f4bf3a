using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SearchFriendManager : MonoBehaviour {

    public static SearchFriendManager instance;

    [SerializeField] ScrollRect scroll;                     //!< <b>SerializeField</b> [ScrollRect] Reference to the ScrollRect script attached to the DefaultTableView object.
    [SerializeField] InputField searchFilter;               //!< <b>SerializeField</b> [InputField] Reference to the inputfield used to search friends.
    [SerializeField] FBFriendsController friendController;  //!< <b>SerializeField</b> [FBFriendsController] Reference to the FBFriendsController script for scrolling through friends.
    [SerializeField] RectTransform content;                 //!< <b>SerializeField</b> [RectTransform] Reference to the RectTransform of the FBFriends object.
    Text[] letters;                                         //!< <b>Text[]</b> List of available letters.

    void Awake()
    {
        instance = this;        //!< Assign instance.
    }

    void Start()
    {
        // The order of the child Text objects defines the strip. The first two are blank, the
        // third is ".", then letters from 'A', and the last is "#". With 30 children, A to Z fill
        // indices 3 to 28.
        letters = GetComponentsInChildren<Text>();      //!< Fill letters list.

        letters[0].text = letters[1].text = string.Empty;
        letters[2].text = ".";
        for (int i = 3; i < letters.Length - 1; i++)    //!< Fill letters[] with letters.
        {
            letters[i].text = ((char)('A' + i - 3)).ToString();
        }
        letters[letters.Length - 1].text = "#";

    }

    void Update(){
    
    }

    /*! 
    *  \brief Make ScrollRect jump to FBFriend starting with letter.
    *  \param letter [Text] The starting letter.
    */
    public void OnLetterPressed(Text letter)
    {
		// -1 means no friend matches this letter, so the list jumps to the top.
		int fbFriendIndex = Singleton<FbFriendManager>.Instance.GetFriendIndex(letter.text, friendController.fbFriends);
		Debug.Log (fbFriendIndex);
        if(fbFriendIndex == -1)
        {
            scroll.verticalNormalizedPosition = 1;      //!< Go to begining.
        }
        else
        {
            float letterHeight = 0.0f;
            int counter = -1;
            int lastExactIndex = 0;
            // Walks from 'A' up to the pressed letter. Each earlier letter that has friends adds
            // one header step, plus one row step per row between the previous letter's end and its
            // first index. A non-letter such as "." or "#" exits at once, so only the line after
            // the loop adds height.
            while (true)
            {                                               //!< Get needed height.
                string currentLetter = ((char)('A' + (++counter))).ToString();
                if (currentLetter == letter.text || !char.IsLetter(letter.text[0]))
                {
                    break;
                }
                int letterIndex = Singleton<FbFriendManager>.Instance.GetFriendIndex(currentLetter, friendController.fbFriends);
                if (letterIndex != -1)
                {
                    letterHeight += 1.177536f;
                    letterHeight += (letterIndex - lastExactIndex) * 0.8786231f;
                    lastExactIndex = letterIndex + 1;
                }
            }
            // Adds the rows from the last counted letter to the target friend, minus one header
            // step.
            letterHeight += (fbFriendIndex - lastExactIndex) * 0.8786231f - 1.177536f;

            Vector3 startPosition = friendController.GetRectOfCellWithIndex(0).position;
            // Fixed world point where the chosen friend should end up.
            Vector3 targetPosition = new Vector3(-0.2f, 2.6f, 90);
            Vector3 friendPosition = new Vector3(startPosition.x, startPosition.y - letterHeight, startPosition.z);

            // The list is reset to the top first, so the offset below is measured from a known
            // start.
            scroll.verticalNormalizedPosition = 1.0f;
            // Moves the content so that friendPosition lands on targetPosition, both in the
            // ScrollRect's local space.
            content.anchoredPosition = (Vector2)scroll.transform.InverseTransformPoint(targetPosition) - (Vector2)scroll.transform.InverseTransformPoint(friendPosition);
        }
    }

    /*! 
    *  \brief Make ScrollRect go to FBFriend and filter FBFriends.
    *  \param data [string] Filters FBFriends array for ReloadData(string filter).
    */
    public void OnChangeSearchFilter(string data)
    {
        // Returns to the top before the filtered reload, so the old offset is not kept.
        scroll.normalizedPosition = new Vector2(0, 1);
        friendController.ReloadData(data);
    }

    public void SetupLetters(List<FbFriend> friends)
    {
        // A letter is enabled as soon as one friend's name starts with it. With an empty friends
        // list, the letters keep their previous state.
        foreach (Text letter in letters)
        {
            foreach (FbFriend friend in friends)
            {
                if( friend.name[0].ToString() == letter.text)
                {
                    letter.color = Color.black;
                    letter.GetComponentInParent<Button>().interactable = true;
                    break;
                }
                else
                {
                    letter.color = Color.gray;
                    letter.GetComponentInParent<Button>().interactable = false;
                }
            }
        }
    }
}
