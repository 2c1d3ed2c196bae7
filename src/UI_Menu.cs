/*
 * The main menu controller. It swaps between the main, single-player, multiplayer, character
 * creation, character select and ready panels by toggling their GameObjects, and its buttons
 * mirror the multiplayer room state. SinglePlayer and Multiplayer check the server version from
 * ServerCheck before handing control to the network manager. ShowFriendsList, PlayerJoin,
 * Disconnected and Connected rebuild pooled list rows and update the lobby buttons. Friend and
 * player rows are taken from and returned to FastPoolManager pools keyed by their prefabs.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class UI_Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMenu;
    [SerializeField]
    private GameObject hideFriendsList;
    [SerializeField]
    private GameObject singleMenu;
    [SerializeField]
    private GameObject multiplayerMenu;
    [SerializeField]
    private GameObject characterCreation;
    [SerializeField]
    private UI_CharacterCreate uicharacterCreation;
    [SerializeField]
    private GameObject characterSelect;
    [SerializeField]
    private GameObject readyScreen;
    [SerializeField]
    private GameObject playerListPrefab;
    [SerializeField]
    private GameObject friendListPrefab;
    [SerializeField]
    private Transform multiplayerRoomList;
    [SerializeField]
    private GameObject friendsContainer;
    [SerializeField]
    private Transform friendsList;
    [SerializeField]
    private GameObject addFriendPanel;

    [SerializeField]
    private TextMeshProUGUI showFriendsText;

    ///buttons
    [SerializeField]
    private GameObject joinFriendButton;
    [SerializeField]
    private GameObject createPrivateButton;
    [SerializeField]
    private GameObject findGameButton;
    [SerializeField]
    private GameObject disconnectButton;
    [SerializeField]
    private GameObject startGameButton;
    [SerializeField]
    private GameObject addFriendButton;
    [SerializeField]
    private TextMeshProUGUI uid;
    [SerializeField]
    private GameObject readyContinue;
    [SerializeField]
    private GameObject readySingle;
    [SerializeField]
    private GameObject readyMulti;
    [SerializeField]
    private TextMeshProUGUI modeText;
    [SerializeField]
    private GameObject modeToggle;
    [SerializeField]
    private GameObject privateToggle;
    [SerializeField]
    private GameObject refreshFriends;
    /// <summary>
    /// Start state: only the main menu panel, with the join, find and create buttons shown and the
    /// room-only and friends controls hidden.
    /// </summary>
    private void Awake()
    {
        mainMenu.SetActive(true);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);

        startGameButton.SetActive(false);
        friendsContainer.SetActive(false);
        joinFriendButton.SetActive(true);
        findGameButton.SetActive(true);
        createPrivateButton.SetActive(true);
        disconnectButton.SetActive(false);
        addFriendButton.SetActive(false);
        hideFriendsList.SetActive(false);
        privateToggle.SetActive(false);
        refreshFriends.SetActive(false);
        modeToggle.SetActive(false);
    }

    private void Start()
    {
        // Runs in Start rather than Awake, so the uid is read from GameController.instance after
        // every object's Awake has run.
        SetUID(GameController.instance.uid);
    }

    public void MainMenu()
    {
        GameController.instance.sound.PlayClick();
        gameObject.SetActive(true);
        mainMenu.SetActive(true);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);
    }

    public void LeaveRoom()
    {
        GameController.instance.sound.PlayClick();
        // Only asks Photon to leave the room; no menu panel changes here.
        PhotonNetwork.LeaveRoom();
    }

    public void Disconnect()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.networkManager.Disconnect();

        // Hiding the friends list also brings the main menu and the lobby buttons back.
        HideFriendsList();
    }

    public void SinglePlayer()
    {
        // Without a hero, it falls back to the main menu, logs the failure and saves a true flag
        // under m_potentialHackPath with the SinglePlayer tag.
        if(GameController.instance.hero == null)
        {
            MainMenu();
            MyAnalytics.LogFail("nullHeroSinglePlayer", "Fail");
            ES2.Save(true, Definitions.m_potentialHackPath + "&tag=SinglePlayer");
            return;
        }

        // Single player is blocked only when the server has flagged NEEDUPDATE and its version is
        // higher than the local one. Multiplayer checks the version alone.
        if (ServerCheck.NEEDUPDATE && ServerCheck.SERVERVER > System.Version.Parse(Definitions.VERSION))
        {
            GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Please update to the latest version to play."), GameController.instance.UpdateNow, GameController.instance.lang.Translate("Update"), null, GameController.instance.lang.Translate("Cancel"));
        }
        else
        {
            GameController.instance.sound.PlayClick();
            gameObject.SetActive(true);
            GameController.instance.networkManager.Singleplayer();
            mainMenu.SetActive(false);
            multiplayerMenu.SetActive(false);
            characterCreation.SetActive(false);
            characterSelect.SetActive(false);
            readyScreen.SetActive(false);
        }
    }

    public void Multiplayer()
    {
        GameController.instance.sound.PlayClick();
        //Wait for the version number to return do nothing
        if (!ServerCheck.UPDATED)
        {
            // The server version is not known yet, so the click only shows a message and the
            // player must press again.
            GameController.instance.hud.message.Show("Waiting for connection.", true);
        }
        else
        {
            // Versions compare part by part, so "1.10" counts as higher than "1.9".
            if(ServerCheck.SERVERVER > System.Version.Parse(Definitions.VERSION))
            {
                GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Please update to the latest version to play online."), GameController.instance.UpdateNow, GameController.instance.lang.Translate("Update"), null, GameController.instance.lang.Translate("Cancel"));
            }
            else
            {
                gameObject.SetActive(true);
                GameController.instance.networkManager.Multiplayer();
                mainMenu.SetActive(false);
                singleMenu.SetActive(false);
                multiplayerMenu.SetActive(true);
                characterCreation.SetActive(false);
                characterSelect.SetActive(false);
                readyScreen.SetActive(false);
            }
        }
    }

    public void CreateCharacter(string savePath)
    {
        GameController.instance.sound.PlayClick();
        characterSelect.SetActive(false);
        gameObject.SetActive(true);
        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(true);
        readyScreen.SetActive(false);
        uicharacterCreation.savePath = savePath;
    }

    public void CharacterSelect()
    {
        GameController.instance.sound.PlayClick();
        characterSelect.SetActive(true);
        gameObject.SetActive(true);
        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        readyScreen.SetActive(false);
    }

    public void ReadyScreen()
    {
        GameController.instance.sound.PlayClick();
        readyScreen.SetActive(true);
        characterSelect.SetActive(false);
        gameObject.SetActive(true);
        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);

        // CheckSavedZone returns -1 when there is no saved zone. With a saved zone only Continue
        // is offered; otherwise the single and multiplayer starts are offered.
        if (GameController.instance.CheckSavedZone() != -1)
        {
            readyContinue.SetActive(true);
            readyMulti.SetActive(false);
            readySingle.SetActive(false);
        }
        else
        {
            readyContinue.SetActive(false);
            readyMulti.SetActive(true);
            readySingle.SetActive(true);
        }
    }

    public void JoinFriendGame()
    {
        // Works as a toggle: a second press closes the list. Otherwise it clears the old rows and
        // asks the network manager for friends.
        if (friendsContainer.activeInHierarchy)
        {
            HideFriendsList();
        }
        else
        {
            for(int i = 0; i < friendsList.childCount; i++)
            {
                FastPoolManager.GetPool(friendListPrefab).FastDestroy(friendsList.GetChild(i).gameObject);
            }
            GameController.instance.networkManager.FindFriends();
        }
    }

    public void ShowFriendsList(List<FriendInfo> friends)
    {
        GameController.instance.sound.PlayClick();
        // With no friends, the panel opens without building any rows.
        if (friends == null || friends.Count == 0)
        {
            ShowFriendsList();
        }
        else
        {
            // Existing rows go back to the pool before one row is added per friend, with the saved
            // nickname from friends.Nickname.
            for (int i = 0; i < friendsList.childCount; i++)
            {
                FastPoolManager.GetPool(friendListPrefab).FastDestroy(friendsList.GetChild(i).gameObject);
            }

            for (int i = 0; i < friends.Count; i++)
            {
                GameObject newFriend = FastPoolManager.GetPool(friendListPrefab).FastInstantiate();
                newFriend.transform.SetParent(friendsList, false);
                newFriend.GetComponent<UI_FriendListItem>().Init(friends[i].Name, friends[i].IsOnline, friends[i].Room, GameController.instance.friends.Nickname(friends[i].Name));
            }
            ShowFriendsList();
        }
    }

    public void HideFriendsList()
    {
        // Sets every control that ShowFriendsList sets to the opposite state, except
        // startGameButton and privateToggle, which both methods hide.
        createPrivateButton.SetActive(true);
        findGameButton.SetActive(true);
        friendsContainer.SetActive(false);
        startGameButton.SetActive(false);
        privateToggle.SetActive(false);

        addFriendButton.SetActive(false);
        refreshFriends.SetActive(false);
        hideFriendsList.SetActive(false);
        mainMenu.SetActive(true);
        joinFriendButton.SetActive(true);
    }

    public void ShowFriendsList()
    {
        createPrivateButton.SetActive(false);
        findGameButton.SetActive(false);
        friendsContainer.SetActive(true);
        startGameButton.SetActive(false);
        privateToggle.SetActive(false);

        addFriendButton.SetActive(true);
        refreshFriends.SetActive(true);
        hideFriendsList.SetActive(true);
        mainMenu.SetActive(false);
        joinFriendButton.SetActive(false);
    }

    public void ShowAddFriend()
    {
        addFriendPanel.SetActive(true);
    }

    public void HideAddFriend()
    {
        addFriendPanel.SetActive(false);
    }

    public void LookForGame()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.networkManager.FindGame();
    }

    public void CreatePrivate()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.networkManager.CreatePrivateRoom();
    }

    public void PlayerJoin(PhotonPlayer player)
    {
        // Rows are only added while the room list is active in the hierarchy, so joins that arrive
        // while it is hidden get no row.
        if (multiplayerRoomList.gameObject.activeInHierarchy)
        {
            GameObject newPlayerEntry = FastPoolManager.GetPool(playerListPrefab).FastInstantiate();
            newPlayerEntry.transform.SetParent(multiplayerRoomList, false);
            // Falls back to "player" when there is no nickname property.
            string nickname = "player";
            if (player != null && player.customProperties["nickname"] != null)
            {
                nickname = player.customProperties["nickname"].ToString();
            }

            // The race property must be present and hold an int, or the unboxing cast throws.
            newPlayerEntry.GetComponent<UI_RoomListItem>().Init(nickname, player.name, (int)player.customProperties["race"], player.isLocal);
            // Each join switches the lobby buttons to the connected state.
            Connected(true);
        }
    }

    public void StartGame()
    {
        GameController.instance.networkManager.StartingGame();
    }

    /// <summary>
    /// Removes the departed player's shown row by uid, then re-checks master status, since master may
    /// have passed to this client.
    /// </summary>
    public void Disconnected(string uid)
    {
        if (multiplayerRoomList.childCount > 0)
        {
            for (int i = 0; i < multiplayerRoomList.childCount; i++)
            {
                // Stops at the first active row whose uid matches.
                if (multiplayerRoomList.GetChild(i).gameObject.activeSelf && multiplayerRoomList.GetChild(i).GetComponent<UI_RoomListItem>().uid == uid)
                {
                    FastPoolManager.GetPool(playerListPrefab).FastDestroy(multiplayerRoomList.GetChild(i).gameObject);
                    break;
                }
            }
            if (PhotonNetwork.isMasterClient)
            {
                startGameButton.SetActive(true);
                privateToggle.SetActive(true);
            }
            else
            {
                startGameButton.SetActive(false);
                privateToggle.SetActive(false);
            }
        }
    }

    public void Connected(bool connected)
    {
        if(!connected)
        {
            // On disconnect, every player row goes back to the pool.
            for (int i = 0; i < multiplayerRoomList.childCount; i++)
            {
                FastPoolManager.GetPool(playerListPrefab).FastDestroy(multiplayerRoomList.GetChild(i).gameObject);
            }
        }

        // The start and privacy controls need both a connection and master-client status, so other
        // clients never see them.
        if (PhotonNetwork.isMasterClient)
        {
            startGameButton.SetActive(connected);
            privateToggle.SetActive(connected);
        }
        else
        {
            startGameButton.SetActive(false);
            privateToggle.SetActive(false);
        }

        // The lobby entry buttons and the disconnect button always show opposite states;
        // Connected(true) shows only Disconnect among them.
        joinFriendButton.SetActive(!connected);
        createPrivateButton.SetActive(!connected);
        findGameButton.SetActive(!connected);
        disconnectButton.SetActive(connected);

        // Connecting closes the friends panel, while disconnecting leaves it as it was.
        if(connected)
        {
            friendsContainer.SetActive(false);
            addFriendButton.SetActive(false);
            refreshFriends.SetActive(false);
            hideFriendsList.SetActive(false);
        }
    }

    public void SetUID(string uid)
    {
        // Displayed as "UID: " followed by the id.
        this.uid.text = "UID: " + uid;
    }
}
